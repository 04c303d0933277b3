#!/usr/bin/env python3
"""Stand-in for a BLED112 dongle and the CareLock ACE remote controls near it.

    python3 dongle.py REMOTES.json [--version 1.4.2.43] [--control 10101] [--state state.json]

socat makes a pseudo-terminal pair in the ports folder ($KEYCAB_PORTS, else keycab-ports in the
temporary folder); this program answers BGAPI on one end and registers the other, ttyBLED112, as
the serial port ttyBLED112.port, where the WMI stand-in finds it. The remotes come from the data
file: serial, version, battery_mV, battery_low, address (hex), keys and logs (hex records). Each
has the GATT database that InformationService and KeycabService read. The dongle is a peripheral:
after gap_set_mode makes it connectable, a remote that advertises connects to it.

Commands, one a line, on TCP 127.0.0.1:CONTROL (for example: echo press CLARC0001 | socat - TCP:127.0.0.1:10101):
    press SERIAL   the remote's button is pressed: it drops any link it has and advertises for 30 s
    dfu BASE64     (the dfu-util stand-in) loads an image into the dongle in DFU mode, which then
                   restarts with the version a.b.c.d found in the image's text
The dongle's and remotes' state is written to the --state file after each change. A firmware
image that arrives whole, with the CRC announced and version text at 0x400, is started at the
remote's next reboot, after which the remote advertises again by itself.
"""
import argparse, base64, ctypes, json, os, re, signal, socketserver, struct, subprocess, sys, tempfile, threading, time, tty

ADVERTISING_S, CONNECT_DELAY_S, REBOOT_S = 30.0, 0.3, 1.0
NOT_CONNECTED, NOT_FOUND, INVALID_HANDLE = 0x0186, 0x040A, 0x0401
BASE = bytes([0x4A, 0x91, 0x93, 0x82, 0x95, 0x76, 0x1C, 0x80, 0xD2, 0x4F, 0x8F, 0x35, 0, 0, 0x35, 0xB4])


def uuid(short):
    return BASE[:12] + struct.pack("<H", short) + BASE[14:]


def crc16(data, crc=0xFFFF):
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021 if crc & 0x8000 else crc << 1) & 0xFFFF
    return crc


class Remote:
    def __init__(self, d):
        self.d, self.connection, self.advertise, self.transfer, self.selected, self.result, self.pending = d, None, None, None, 0, 0, None
        values = {0x2A25: lambda: d["serial"].encode(), 0x2A26: lambda: d["version"].encode(),
                  0x2A19: lambda: struct.pack("<IB", d["battery_mV"], d["battery_low"]),
                  0x3A01: lambda: struct.pack("<HH", len(d["keys"]), len(d["logs"])), 0x3A02: lambda: bytes([self.result]),
                  0x3A03: lambda: b"", 0x3A04: lambda: bytes.fromhex(d["logs"][self.selected]) if self.selected < len(d["logs"]) else b""}
        # (handle, type, value): a service declaration, then per characteristic its declaration and value.
        self.attributes, self.services, handle = [], [], 1
        for service, ids in ((0x180A, (0x2A25, 0x2A26, 0x2A19)), (0x3A00, (0x3A01, 0x3A02, 0x3A03, 0x3A04))):
            first = handle
            self.attributes.append((handle, b"\x00\x28", lambda s=service: uuid(s)))
            for i in ids:
                self.attributes.append((handle + 1, b"\x03\x28", lambda h=handle + 2, i=i: struct.pack("<BH", 0x0A, h) + uuid(i)))
                self.attributes.append((handle + 2, uuid(i), values[i]))
                handle += 2
            self.services.append((first, handle, uuid(service)))
            handle += 1

    def write(self, handle, data, dongle):
        kind = next((t for h, t, v in self.attributes if h == handle), None)
        if kind == uuid(0x3A03) and self.transfer:
            self.transfer[3].extend(data)
        elif kind == uuid(0x3A02) and data:
            command = data[0]
            if command == 1:
                self.d["keys"], self.d["logs"] = [], []
            elif command == 2:
                if self.pending:
                    self.d["version"], self.pending = self.pending, None
                dongle.drop(self, 0x0213)
                self.advertise = time.time() + REBOOT_S
            elif command == 3:
                self.selected = struct.unpack_from("<H", data, 1)[0]
            elif command in (4, 5):
                self.transfer = (command,) + struct.unpack_from("<IH", data, 1) + (bytearray(),)
            elif command == 6 and self.transfer:
                self.result = int(self.finish(*self.transfer))
                self.transfer = None
            dongle.save()

    def finish(self, kind, length, crc, received):
        if len(received) != length or crc16(received) != crc:
            return False
        if kind == 4:
            if length % 32:
                return False
            self.d["keys"] = [received[i:i + 32].hex().upper() for i in range(0, length, 32)]
            return True
        version = received[0x400:].split(b"\0")[0]
        if not version or not all(0x20 <= b < 0x7F for b in version):
            return False
        self.pending = version.decode()
        return True


class Dongle:
    def __init__(self, args, data, folder):
        self.args, self.folder, self.lock = args, folder, threading.RLock()
        self.version = [int(n) for n in (args.version or data["version"]).split(".")]
        self.remotes = [Remote(r) for r in data["remotes"]]
        self.connectable, self.dfu, self.rx = False, False, bytearray()
        self.port = os.path.join(folder, "ttyBLED112")
        for stale in (self.port, self.port + ".standin"):
            if os.path.lexists(stale):
                os.remove(stale)
        # socat goes with this program, however it ends.
        die_with_parent = lambda: ctypes.CDLL(None).prctl(1, signal.SIGTERM)
        self.socat = subprocess.Popen(["socat", "PTY,raw,echo=0,link=" + self.port + ".standin", "PTY,raw,echo=0,link=" + self.port], preexec_fn=die_with_parent)
        while not (os.path.exists(self.port) and os.path.exists(self.port + ".standin")):
            time.sleep(0.05)
        self.fd = os.open(self.port + ".standin", os.O_RDWR | os.O_NOCTTY)
        tty.setraw(self.fd)
        self.register(True)

    def register(self, present):
        """The serial port appears to the WMI stand-in; or it goes, leaving the marker of a dongle in DFU mode."""
        port_file, dfu_file = self.port + ".port", os.path.join(self.folder, "dfu")
        for path in (port_file, dfu_file):
            if os.path.exists(path):
                os.remove(path)
        if present or self.dfu:
            with open(port_file if present else dfu_file, "w") as f:
                f.write("DeviceID=%s\nDescription=Solbevio Bluetooth Low Energy\nBinary=True\n" % self.port if present else str(self.args.control))

    def save(self):
        if self.args.state:
            with open(self.args.state, "w") as f:
                json.dump({"version": ".".join(map(str, self.version)), "dfu": self.dfu, "remotes": [r.d for r in self.remotes]}, f, indent=1)

    def send(self, event, cls, cmd, payload=b""):
        header = bytes([(0x80 if event else 0) | (len(payload) >> 8), len(payload) & 0xFF, cls, cmd])
        os.write(self.fd, header + payload)

    def read_loop(self):
        while True:
            try:
                self.rx.extend(os.read(self.fd, 4096))
            except OSError:
                return  # socat, and with it the pseudo-terminal, has gone
            while len(self.rx) >= 4 and len(self.rx) >= 4 + ((self.rx[0] & 7) << 8 | self.rx[1]):
                n = 4 + ((self.rx[0] & 7) << 8 | self.rx[1])
                packet, self.rx = bytes(self.rx[:n]), self.rx[n:]
                with self.lock:
                    try:
                        if not self.dfu:
                            self.command(packet[2], packet[3], packet[4:])
                    except Exception as error:
                        print("dongle stand-in: %r from %s" % (error, packet.hex()), file=sys.stderr, flush=True)

    def command(self, cls, cmd, p):
        if (cls, cmd) == (0, 0):
            self.dfu = p[0] == 1
            for r in self.remotes:
                r.connection = None
            self.connectable = False
            if self.dfu:
                self.register(False)
            else:
                self.send(True, 0, 0, struct.pack("<5HBB", *self.version, 0, 1, 1))
        elif (cls, cmd) == (0, 8):
            self.send(False, 0, 8, struct.pack("<5HBB", *self.version, 0, 1, 1))
        elif (cls, cmd) == (6, 1):
            self.connectable = p[1] != 0
            self.send(False, 6, 1, struct.pack("<H", 0))
        elif (cls, cmd) == (3, 0):
            remote = self.linked(p[0])
            self.send(False, 3, 0, struct.pack("<BH", p[0], 0 if remote else NOT_CONNECTED))
            if remote:
                self.drop(remote, 0x0216)
        elif cls == 4:
            self.attclient(cmd, p)

    def attclient(self, cmd, p):
        remote = self.linked(p[0])
        self.send(False, 4, cmd, struct.pack("<BH", p[0], 0 if remote else NOT_CONNECTED))
        if not remote:
            return
        conn = p[0]
        if cmd in (1, 2):
            start, end, n = struct.unpack_from("<HHB", p, 1)
            kind, found = p[6:6 + n], False
            for first, last, service in (remote.services if cmd == 1 else []):
                if start <= first <= end:
                    self.send(True, 4, 2, struct.pack("<BHHB", conn, first, last, len(service)) + service)
                    found = True
            for handle, t, value in (remote.attributes if cmd == 2 else []):
                if start <= handle <= end and t == kind:
                    v = value()
                    self.send(True, 4, 5, struct.pack("<BHBB", conn, handle, 3, len(v)) + v)
                    found = True
            self.send(True, 4, 1, struct.pack("<BHH", conn, 0 if found else NOT_FOUND, 0))
        elif cmd == 4:
            handle = struct.unpack_from("<H", p, 1)[0]
            value = next((v for h, t, v in remote.attributes if h == handle), None)
            if value:
                v = value()
                self.send(True, 4, 5, struct.pack("<BHBB", conn, handle, 0, len(v)) + v)
            else:
                self.send(True, 4, 1, struct.pack("<BHH", conn, INVALID_HANDLE, handle))
        elif cmd in (5, 6):
            handle, n = struct.unpack_from("<HB", p, 1)
            remote.write(handle, p[4:4 + n], self)
            if cmd == 5:
                self.send(True, 4, 1, struct.pack("<BHH", conn, 0, handle))

    def linked(self, connection):
        return next((r for r in self.remotes if r.connection == connection), None)

    def drop(self, remote, reason):
        if remote.connection is not None:
            self.send(True, 3, 4, struct.pack("<BH", remote.connection, reason))
            remote.connection = None

    def tick_loop(self):
        """A remote that has advertised for a moment connects once the dongle is connectable."""
        while True:
            time.sleep(0.1)
            with self.lock:
                now = time.time()
                waiting = [r for r in self.remotes if r.advertise and now - ADVERTISING_S < r.advertise <= now - CONNECT_DELAY_S]
                if self.connectable and not self.dfu and waiting:
                    remote = min(waiting, key=lambda r: r.advertise)
                    used = {r.connection for r in self.remotes}
                    remote.connection, remote.advertise, self.connectable = min(set(range(8)) - used), None, False
                    address = bytes.fromhex(remote.d["address"])[::-1]
                    self.send(True, 3, 0, struct.pack("<BB6sBHHHB", remote.connection, 5, address, 0, 60, 100, 0, 0xFF))

    def control(self, line):
        word, _, argument = line.strip().partition(" ")
        with self.lock:
            if word == "press":
                remote = next((r for r in self.remotes if r.d["serial"] == argument), None)
                if not remote:
                    return "error: no remote " + argument
                self.drop(remote, 0x0213)
                remote.advertise = time.time()
                return "ok"
            if word == "dfu":
                if not self.dfu:
                    return "error: no dongle in DFU mode"
                found = re.search(rb"(\d+)\.(\d+)\.(\d+)\.(\d+)", base64.b64decode(argument))
                if not found:
                    return "error: no version in the image"
                self.version, self.dfu = [int(n) for n in found.groups()], False
                self.register(True)
                self.save()
                return "ok " + ".".join(map(str, self.version))
        return "error: unknown command " + word


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("data")
    parser.add_argument("--version")
    parser.add_argument("--control", type=int, default=10101)
    parser.add_argument("--state")
    args = parser.parse_args()
    folder = os.environ.get("KEYCAB_PORTS") or os.path.join(tempfile.gettempdir(), "keycab-ports")
    os.makedirs(folder, exist_ok=True)
    with open(args.data) as f:
        dongle = Dongle(args, json.load(f), folder)

    class Control(socketserver.StreamRequestHandler):
        def handle(self):
            for line in self.rfile:
                self.wfile.write((dongle.control(line.decode()) + "\n").encode())

    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(("127.0.0.1", args.control), Control)
    server.daemon_threads = True
    for loop in (dongle.read_loop, dongle.tick_loop, server.serve_forever):
        threading.Thread(target=loop, daemon=True).start()
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    dongle.save()
    print("dongle stand-in on %s, control on 127.0.0.1:%d" % (dongle.port, args.control), flush=True)
    try:
        signal.pause()
    finally:
        dongle.dfu = False
        dongle.register(False)
        dongle.socat.terminate()


if __name__ == "__main__":
    main()
