#!/usr/bin/env python3
"""Stand-in for the TES server: answers KeyCab's requests from a data file and keeps what it posts.

    python3 tes_server.py DATA.json [--port 10000] [--out posted.json]

Listens on 127.0.0.1. A message, either way, is 0x02, the base64 of the SttCipher-encrypted XML,
then 0x03. A login is accepted when the user is in the data file and the request's Password (the
MD5 hash of the password, as hex) matches; a RequestData of type TeamList (Value: PersonnelID),
LockInfoList (Value: TeamID) or RemoteList is answered from the data; each Post (LockMessage,
LockRemoteEvent, RegisterLockRemote) gets an Ack. A registration adds the remote to the remote
list; a CheckOut event sets the remote's LastCheckedOut and LastCheckedOutBy. Everything posted,
and the remote list, are written to the --out file after each post.
"""
import argparse, base64, hashlib, json, random, socketserver, threading, time
import xml.etree.ElementTree as ET


def next_random(seed):
    for _ in range(8):
        bit, mask = seed & 0x8E, 0x80
        seed <<= 1
        for _ in range(1, 8):
            if bit & mask:
                seed ^= 0x01
            mask >>= 1
    return seed & 0xFF


def decrypt(buffer):
    seed, out = (buffer[0] << 4) + buffer[1], bytearray()
    for b in buffer[2:]:
        seed = next_random(seed)
        out.append(b ^ seed)
    return bytes(out)


def encrypt(message):
    seed = random.randrange(255)
    out = bytearray([(seed >> 4) & 0xFF, seed & 0x0F])
    for b in message:
        seed = next_random(seed)
        out.append(b ^ seed)
    return bytes(out)


def element(tag, *children, text=None):
    e = ET.Element(tag)
    e.text = text
    e.extend(children)
    return e


def fields(tag, values):
    return element(tag, *(element(k, text=str(v)) for k, v in values.items()))


class Tes:
    def __init__(self, data, out):
        self.data, self.out, self.lock = data, out, threading.Lock()
        self.posted = {"LockMessage": [], "LockRemoteEvent": [], "RegisterLockRemote": []}

    def answer(self, request):
        now = time.strftime("%Y%m%d%H%M%S")
        body = request.find("Data")[0]
        if request.tag == "Post":
            self.post(body, request.findtext("DateTime"))
            return element("Ack", element("MessageID", text=request.findtext("MessageID")), element("DateTime", text=now))
        if body.tag == "MELoginRequest":
            data = self.login(body)
        else:
            kind, value = body.findtext("RequestList/Request/Type"), body.findtext("RequestList/Request/Value")
            data = element("DataResponse", self.lists(kind, value))
            if kind == "TeamList":
                data.append(element("PersonnelID", text=value))
        return element("Response", element("MessageID", text=request.findtext("MessageID")), element("DateTime", text=now), element("Data", data))

    def login(self, body):
        user = next((u for u in self.data["users"] if u["name"] == body.findtext("Username")), None)
        ok = user is not None and hashlib.md5(user["password"].encode()).hexdigest().upper() == (body.findtext("Password") or "").upper()
        return fields("MELoginResponse", {"Status": "OK", "PersonnelID": user["personnel_id"]} if ok else {"Status": "Denied"})

    def lists(self, kind, value):
        if kind == "TeamList":
            user = next((u for u in self.data["users"] if u["personnel_id"] == value), {"teams": []})
            teams = [t for t in self.data["teams"] if t["id"] in user["teams"]]
            return element("TeamList", *(fields("Team", {"TeamID": t["id"], "Name": t["name"]}) for t in teams))
        if kind == "LockInfoList":
            team = next((t for t in self.data["teams"] if t["id"] == value), {"locks": []})
            return element("LockInfoList", *(element("LockInfo", element("DeviceType", text=l["DeviceType"]),
                fields("TBDN", {k: l[k] for k in ("TBDNK", "ValidFrom", "ValidUntil", "Address")})) for l in team["locks"]))
        with self.lock:
            return element("RemoteList", *(fields("RemoteInfo", {k: r.get(k, "") for k in ("SerialNumber", "IsBlocked", "LastCheckedOut", "LastCheckedOutBy")})
                                           for r in self.data["remotes"]))

    def post(self, body, sent):
        values = {e.tag: e.text or "" for e in body}
        with self.lock:
            self.posted[body.tag].append(values)
            remote = next((r for r in self.data["remotes"] if r["SerialNumber"] == values.get("SerialNumber")), None)
            if body.tag == "RegisterLockRemote" and values["Event"] == "1" and remote is None:
                self.data["remotes"].append({"SerialNumber": values["SerialNumber"], "Bluetooth": values["Bluetooth"], "IsBlocked": "false"})
            if body.tag == "LockRemoteEvent" and values["Event"] == "CheckOut" and remote is not None:
                remote.update(LastCheckedOut=sent, LastCheckedOutBy=values["PersonnelID"])
            if self.out:
                with open(self.out, "w") as f:
                    json.dump(dict(self.posted, remotes=self.data["remotes"]), f, indent=1)


class Handler(socketserver.BaseRequestHandler):
    def handle(self):
        frame = None
        while True:
            chunk = self.request.recv(4096)
            if not chunk:
                return
            for b in chunk:
                if b == 0x02:
                    frame = bytearray()
                elif b == 0x03 and frame is not None:
                    reply = self.server.tes.answer(ET.fromstring(decrypt(base64.b64decode(bytes(frame)))))
                    self.request.sendall(b"\x02" + base64.b64encode(encrypt(ET.tostring(reply, encoding="utf-8"))) + b"\x03")
                    frame = None
                elif frame is not None:
                    frame.append(b)


def main():
    parser = argparse.ArgumentParser(description=__doc__, formatter_class=argparse.RawDescriptionHelpFormatter)
    parser.add_argument("data")
    parser.add_argument("--port", type=int, default=10000)
    parser.add_argument("--out")
    args = parser.parse_args()
    with open(args.data) as f:
        data = json.load(f)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", args.port), Handler) as server:
        server.daemon_threads = True
        server.tes = Tes(data, args.out)
        print("TES stand-in on 127.0.0.1:%d" % args.port, flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
