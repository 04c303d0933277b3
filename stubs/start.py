#!/usr/bin/env python3
"""Starts the stand-ins from stubs/, then KeyCab under Mono, in xvfb-run where there is no display.

    python3 stubs/start.py [--dongle-version 1.3.1.30]

Build first (./test.sh builds everything). The TES stand-in listens on 127.0.0.1:10000 with
stubs/tes/tes.json and writes what is posted to /tmp/keycab-tes-posted.json. The dongle stand-in
takes stubs/dongle/remotes.json (its version from --dongle-version, if given), writes the remotes'
state to /tmp/keycab-remotes.json and takes commands on 127.0.0.1:10101, for example
    echo press CLARC0001 | socat - TCP:127.0.0.1:10101
KeyCab's gateway settings are pointed at the TES stand-in in the user.config that Mono keeps for
KeyCab.exe (Mono does not read user settings from KeyCab.exe.config).
"""
import argparse, hashlib, os, subprocess, sys, time
import xml.etree.ElementTree as ET

STUBS = os.path.dirname(os.path.abspath(__file__))
APP = os.path.join(os.path.dirname(STUBS), "src", "bin", "Debug", "net48")
SECTION = "Quarolix.KeyCab.Properties.Settings"


def point_gateway_at(host, port):
    exe = os.path.join(APP, "KeyCab.exe")
    data = os.environ.get("XDG_DATA_HOME") or os.path.expanduser("~/.local/share")
    folder = os.path.join(data, "KeyCab", "KeyCab.exe_Url_" + hashlib.sha1(("file://" + exe).encode()).hexdigest())
    path = os.path.join(folder, "user.config")
    os.makedirs(folder, exist_ok=True)
    if os.path.exists(path):
        root = ET.parse(path).getroot()
    else:
        root = ET.fromstring("<configuration><configSections><sectionGroup name='userSettings' type='System.Configuration.UserSettingsGroup, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089'>"
                             "<section name='%s' type='System.Configuration.ClientSettingsSection, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089' requirePermission='false' />"
                             "</sectionGroup></configSections><userSettings><%s /></userSettings></configuration>" % (SECTION, SECTION))
    settings = root.find("userSettings/" + SECTION)
    for name, value in (("PrimaryGateway", host), ("PrimaryGatewayPort", str(port))):
        setting = settings.find("setting[@name='%s']" % name)
        if setting is None:
            setting = ET.SubElement(settings, "setting", name=name, serializeAs="String")
        setting.clear()
        setting.attrib.update(name=name, serializeAs="String")
        ET.SubElement(setting, "value").text = value
    ET.ElementTree(root).write(path, encoding="utf-8", xml_declaration=True)


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("--dongle-version")
    args = parser.parse_args()
    version = ["--version", args.dongle_version] if args.dongle_version else []
    stand_ins = [
        subprocess.Popen([sys.executable, os.path.join(STUBS, "tes", "tes_server.py"), os.path.join(STUBS, "tes", "tes.json"),
                          "--port", "10000", "--out", "/tmp/keycab-tes-posted.json"]),
        subprocess.Popen([sys.executable, os.path.join(STUBS, "dongle", "dongle.py"), os.path.join(STUBS, "dongle", "remotes.json"),
                          "--state", "/tmp/keycab-remotes.json"] + version)]
    time.sleep(1)
    point_gateway_at("127.0.0.1", 10000)
    env = dict(os.environ, LD_PRELOAD=os.path.join(APP, "libptyfix.so"), MONO_IOMAP="all")
    command = ["mono", "KeyCab.exe"] if os.environ.get("DISPLAY") else ["xvfb-run", "-a", "mono", "KeyCab.exe"]
    try:
        return subprocess.call(command, cwd=APP, env=env)
    finally:
        for process in stand_ins:
            process.terminate()


if __name__ == "__main__":
    sys.exit(main())
