#!/usr/bin/python3
"""Stand-in for the FTP service of an Evolution-type device server (a device these machines lack).

Serves one folder with Debian's python3-pyftpdlib, user admin / password PASS (the device's default
login that EvolutionPorts tries first). Like the device:
  - RETR "config.xml:tunnel accept,device,line" returns config.xml (the part after ':' names the
    configuration groups wanted; this stand-in returns the whole file);
  - STOR of config.xml merges the uploaded <configgroup> elements into the stored file instead of
    replacing it (device long name, line names).
Usage: evolution_ftp.py FOLDER [PORT]   (listens on 127.0.0.1, default port 21)
"""
import os
import sys
import xml.etree.ElementTree as ET

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


def merge(stored_path, uploaded_path):
    """Each uploaded configgroup's configitems replace those of the same group and instance."""
    tree = ET.parse(stored_path)
    root = tree.getroot()
    for group in ET.parse(uploaded_path).getroot().iter("configgroup"):
        key = (group.get("name"), group.get("instance"))
        target = next((g for g in root.iter("configgroup") if (g.get("name"), g.get("instance")) == key), None)
        if target is None:
            root.append(group)
            continue
        for item in group.findall("configitem"):
            old = next((i for i in target.findall("configitem") if i.get("name") == item.get("name")), None)
            if old is not None:
                target.remove(old)
            target.append(item)
    tree.write(stored_path, encoding="us-ascii", xml_declaration=True)
    os.remove(uploaded_path)


class DeviceHandler(FTPHandler):
    # A client may QUIT and close right after an upload, before the 226 reply (as EvolutionPorts does).
    # Without sendfile, pyftpdlib's closing debug line does not touch the closed upload file, so the
    # transfer still ends in on_file_received and is merged.
    use_sendfile = False

    def ftp_RETR(self, file):
        folder, name = os.path.split(file)
        return super().ftp_RETR(os.path.join(folder, name.split(":")[0]))

    def ftp_STOR(self, file, mode="w"):
        if os.path.exists(file):
            file += ".upload"
        return super().ftp_STOR(file, mode)

    def on_file_received(self, file):
        if file.endswith(".upload"):
            merge(file[:-len(".upload")], file)


def main():
    folder = sys.argv[1]
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 21
    authorizer = DummyAuthorizer()
    authorizer.add_user("admin", "PASS", folder, perm="elrw")
    DeviceHandler.authorizer = authorizer
    server = FTPServer(("127.0.0.1", port), DeviceHandler)
    server.serve_forever()


if __name__ == "__main__":
    main()
