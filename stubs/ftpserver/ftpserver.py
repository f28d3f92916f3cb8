#!/usr/bin/python3
# Stand-in for the backup server (FTP with the product's own login), on Debian's python3-pyftpdlib.
# Serves one folder read-only on 127.0.0.1. Login: greeting 220; REIN 220; USER name (the client's
# "$V<version>" suffix is dropped) 331; PASS 332; ACCT group 230 when name, password and group
# match a configured account, else 530. SYST is pyftpdlib's plain "215 UNIX Type: L8": it never
# grants the restore authorization the client reads from that reply.
# LIST also takes a wildcard mask in its last path part, e.g. "/S01/backup!mdb*.*" ("*.*" matches
# every name, as on the backup server).
#
#   /usr/bin/python3 ftpserver.py --folder DIR --port PORT --account NAME:PASSWORD:GROUP [--account ...]
import argparse
import fnmatch
import glob
import logging
import os

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler, BufferedIteratorProducer, _strerror
from pyftpdlib.filesystems import FilesystemError
from pyftpdlib.servers import FTPServer


class BackupHandler(FTPHandler):
    banner = "Backup server ready."
    groups = {}  # account name -> group, set in main()
    proto_cmds = dict(FTPHandler.proto_cmds)
    proto_cmds['REIN'] = dict(perm=None, auth=False, arg=False,
                              help='Syntax: REIN (flush account).')
    proto_cmds['ACCT'] = dict(perm=None, auth=False, arg=True,
                              help='Syntax: ACCT <SP> account-group (finish login).')

    def __init__(self, *args, **kwargs):
        FTPHandler.__init__(self, *args, **kwargs)
        self.pending_password = None

    def flush_account(self):
        FTPHandler.flush_account(self)
        self.pending_password = None

    def ftp_REIN(self, line):
        self.flush_account()
        self.respond("220 Ready for new user.")

    def ftp_USER(self, line):
        self.pending_password = None
        FTPHandler.ftp_USER(self, line.split("$V", 1)[0])

    def ftp_PASS(self, line):
        if self.authenticated:
            self.respond("503 User already authenticated.")
        elif not self.username:
            self.respond("503 Login with USER first.")
        else:
            self.pending_password = line
            self.respond("332 Need account for login.")

    def ftp_ACCT(self, line):
        if self.authenticated:
            self.respond("503 User already authenticated.")
            return
        if not self.username or self.pending_password is None:
            self.respond("503 Login with USER and PASS first.")
            return
        password, self.pending_password = self.pending_password, None
        try:
            self.authorizer.validate_authentication(self.username, password, self)
            ok = self.groups.get(self.username) == line
        except Exception:
            ok = False
        if not ok:
            self.log("USER '%s' failed login." % self.username)
            self.username = ""
            self.respond("530 Login incorrect.")
            return
        self.handle_auth_success(self.authorizer.get_home_dir(self.username), password,
                                 "Login successful.")

    def ftp_LIST(self, path):
        basedir, mask = os.path.split(path)
        if not glob.has_magic(mask):
            return FTPHandler.ftp_LIST(self, path)
        if mask == "*.*":
            mask = "*"
        try:
            names = self.run_as_current_user(self.fs.listdir, basedir)
            names = sorted(n for n in names if fnmatch.fnmatchcase(n, mask))
            iterator = self.fs.format_list(basedir, names)
        except (OSError, FilesystemError) as err:
            self.respond('550 %s.' % _strerror(err))
            return
        self.push_dtp_data(BufferedIteratorProducer(iterator), isproducer=True, cmd="LIST")
        return path


def main():
    parser = argparse.ArgumentParser(description="Backup server stand-in (FTP on 127.0.0.1).")
    parser.add_argument("--folder", required=True, help="folder served as the FTP root")
    parser.add_argument("--port", required=True, type=int, help="port on 127.0.0.1")
    parser.add_argument("--account", required=True, action="append",
                        help="NAME:PASSWORD:GROUP (repeatable)")
    args = parser.parse_args()

    authorizer = DummyAuthorizer()
    groups = {}
    folder = os.path.abspath(args.folder)
    for account in args.account:
        name, rest = account.split(":", 1)
        password, group = rest.rsplit(":", 1)
        authorizer.add_user(name, password, folder, perm="elr")
        groups[name] = group
    BackupHandler.authorizer = authorizer
    BackupHandler.groups = groups

    logging.basicConfig(level=logging.WARNING)
    server = FTPServer(("127.0.0.1", args.port), BackupHandler)
    server.serve_forever()


if __name__ == "__main__":
    main()
