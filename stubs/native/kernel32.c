/* Stand-in for Windows kernel32.dll's GetPrivateProfileString (ANSI), the one kernel32 entry
   point the program calls (frmEncryptionKey.ReadBaseInfo). Mono loads this library for
   DllImport("kernel32") through the <dllmap> in rbDisaster.exe.config. */
#include <stdio.h>
#include <string.h>
#include <strings.h>

/* Cuts blanks and the line end off the end of s. */
static void TrimEnd(char *s)
{
    size_t n = strlen(s);
    while (n > 0 && (s[n - 1] == ' ' || s[n - 1] == '\t' || s[n - 1] == '\r' || s[n - 1] == '\n'))
        s[--n] = '\0';
}

/* Cuts blanks off both ends of s and returns where it now starts. */
static char *Trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    TrimEnd(s);
    return s;
}

/* Puts the value of key in [section] of file (section and key names case-insensitive; the value
   trimmed and, as Windows does, taken out of one pair of enclosing quotes) or else def (trailing
   blanks cut) into buffer: at most size-1 characters and a NUL. Returns how many it copied. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buffer, int size, const char *file)
{
    char strLine[4096], strDef[4096];
    char *strValue, *strName, *pEq;
    int bInSection = 0, iLen;
    FILE *f;

    snprintf(strDef, sizeof strDef, "%s", def ? def : "");
    TrimEnd(strDef);
    strValue = strDef;

    f = file ? fopen(file, "r") : NULL;
    while (f && fgets(strLine, sizeof strLine, f)) {
        strName = Trim(strLine);
        if (*strName == '[') {
            pEq = strchr(strName, ']');
            if (pEq) *pEq = '\0';
            bInSection = strcasecmp(Trim(strName + 1), section) == 0;
        } else if (bInSection && (pEq = strchr(strName, '=')) != NULL) {
            *pEq = '\0';
            if (strcasecmp(Trim(strName), key) == 0) {
                strValue = Trim(pEq + 1);
                iLen = (int)strlen(strValue);
                if (iLen >= 2 && (strValue[0] == '"' || strValue[0] == '\'') && strValue[iLen - 1] == strValue[0]) {
                    strValue[iLen - 1] = '\0';
                    strValue++;
                }
                break;
            }
        }
    }
    if (f) fclose(f);

    if (size <= 0) return 0;
    iLen = (int)strlen(strValue);
    if (iLen > size - 1) iLen = size - 1;
    memcpy(buffer, strValue, iLen);
    buffer[iLen] = '\0';
    return iLen;
}
