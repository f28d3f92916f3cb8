/* Stand-in for PWCE2A.DLL, the binary patch engine, with the three entry points
   frmEncryptionKey.ApplyBitbackup calls. A patch here is a VCDIFF file as
   `xdelta3 -e -s base new patch` writes it; applying one hands on to Debian's xdelta3.
   Mono loads this library for DllImport("PWCE2A.DLL") through the <dllmap> in
   rbDisaster.exe.config. */
#include <errno.h>
#include <spawn.h>
#include <stdint.h>
#include <sys/wait.h>

extern char **environ;

static int64_t lRunningStatus;

/* The patch is always applied to its end before PwaApplyPatch returns, so the mode changes nothing. */
void PwaEnableThreadMode(int64_t bEnable)
{
}

/* Runs `xdelta3 -d -f -s original patch output` to its end (the caller reads the status right
   after this returns, whatever the mode). Returns the status, as PwaGetRunningStatus does:
   100 when output is written, -1 when xdelta3 could not be started, -2 when it failed. */
int64_t PwaApplyPatch(const char *patch, const char *original, const char *output)
{
    char *argv[] = { "xdelta3", "-d", "-f", "-s", (char *)original, (char *)patch, (char *)output, NULL };
    pid_t pid;
    int iStatus = 0, iRet;

    if (posix_spawnp(&pid, "xdelta3", NULL, NULL, argv, environ) != 0)
        return lRunningStatus = -1;
    while ((iRet = waitpid(pid, &iStatus, 0)) < 0 && errno == EINTR)
        ;
    if (iRet < 0 || !WIFEXITED(iStatus) || WEXITSTATUS(iStatus) != 0)
        return lRunningStatus = -2;
    return lRunningStatus = 100;
}

int64_t PwaGetRunningStatus(void)
{
    return lRunningStatus;
}
