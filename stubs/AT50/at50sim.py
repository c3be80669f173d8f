#!/usr/bin/env python3
"""Stand-in for the AT-50 revenue-stamp machine: a device simulator on a pseudo-terminal.

It opens a pseudo-terminal, links its slave at the given name under /dev (a name Mono's
SerialPort.GetPortNames lists, such as /dev/ttyUSB50) and answers the AT-50 protocol from a
records file (JSON):

  {"version": "AT-50 V1.0", "slots": 8,
   "days": [{"index": 1, "date": "2024-01-02", "dayCount": 1,
             "totalIssueCount": 12, "totalLossCount": 1, "totalLossAmount": 500,
             "totalDayAmount": 6000, "prevDayAnnually": 0, "monthlyAmount": 6000,
             "annuallyAmount": 6000,
             "records": [{"issueCount": 12, "key": 1, "lossCount": 1, "amount": 500}],
             "noise": false, "error": null}]}

Frame: F0 | LEN hi lo (1 + data length) | CMD | DATA | BCC (XOR of LEN, CMD, DATA) | F4.
Requests 0x10 version, 0x11 index list, 0x12 + day index; replies 0x60, 0x61 (4 bytes a slot: day,
month, yy, index; 0xFF for an empty slot), 0x62 (40-byte header, then 8-byte fee records), 0x6F
(error code). A day with "noise" sends junk, an Alive packet (0x6E) and the reply with a bad BCC
before the real reply; a day with "error" answers with that error code. --silent never answers.
The process that opens the port needs libnullmodem.so (nullmodem.c) in LD_PRELOAD.

Usage: at50sim.py --port /dev/ttyUSB50 --records records.json [--silent]
"""
import argparse, datetime, json, os, select, signal, struct, sys, tty

STX, ETX = 0xF0, 0xF4


def frame(cmd, data=b"", bad_bcc=False):
    body = struct.pack(">H", 1 + len(data)) + bytes([cmd]) + data
    bcc = 0
    for b in body:
        bcc ^= b
    return bytes([STX]) + body + bytes([bcc ^ (0xFF if bad_bcc else 0), ETX])


def date_bytes(day):
    d = datetime.date.fromisoformat(day["date"])
    return d.day, d.month, d.year % 100


def index_list(records):
    slots = []
    for day in records["days"]:
        slots.append(bytes(date_bytes(day) + (day["index"],)))
    while len(slots) < records.get("slots", len(slots)):
        slots.append(b"\xff\xff\xff\xff")
    return b"".join(slots)


def issue_record(day):
    head = struct.pack("<BBBBHHHHiiiqq", *date_bytes(day), day.get("dayCount", day["index"]),
                       len(day["records"]), day["totalLossCount"], day["totalIssueCount"], 0,
                       day["totalLossAmount"], day["totalDayAmount"], day["prevDayAnnually"],
                       day["monthlyAmount"], day["annuallyAmount"])
    body = b"".join(struct.pack("<HBBi", r["issueCount"], r["key"], r["lossCount"], r["amount"])
                    for r in day["records"])
    return head + body


def answer(records, cmd, data):
    """The reply frames for one request."""
    if cmd == 0x10:
        return [frame(0x60, records["version"].encode("ascii"))]
    if cmd == 0x11:
        return [frame(0x61, index_list(records))]
    if cmd == 0x12 and data:
        day = next((d for d in records["days"] if d["index"] == data[0]), None)
        if day is None:
            return [frame(0x6F, b"\x99")]
        if day.get("error"):
            return [frame(0x6F, bytes([day["error"]]))]
        reply = issue_record(day)
        if day.get("noise"):
            return [b"\x00\x55", frame(0x6E), frame(0x62, reply, bad_bcc=True), frame(0x62, reply)]
        return [frame(0x62, reply)]
    return [frame(0x6F, b"\x99")]


def requests(buffer):
    """Cuts complete request frames off the front of buffer; yields (cmd, data) or None for a bad BCC."""
    while True:
        while buffer and buffer[0] != STX:
            del buffer[0]
        if len(buffer) < 3:
            return
        length = (buffer[1] << 8) | buffer[2]
        if len(buffer) < 5 + length:
            return
        packet = bytes(buffer[:5 + length])
        del buffer[:5 + length]
        bcc = 0
        for b in packet[1:3 + length]:
            bcc ^= b
        yield (packet[3], packet[4:3 + length]) if bcc == packet[3 + length] else None


def main():
    parser = argparse.ArgumentParser(description="AT-50 device simulator")
    parser.add_argument("--port", required=True)
    parser.add_argument("--records", required=True)
    parser.add_argument("--silent", action="store_true")
    args = parser.parse_args()
    with open(args.records, encoding="utf-8") as f:
        records = json.load(f)

    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(args.port):
        os.unlink(args.port)
    os.symlink(os.ttyname(slave), args.port)

    def stop(*_):
        if os.path.islink(args.port):
            os.unlink(args.port)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)
    print("ready", args.port, flush=True)

    buffer = bytearray()
    while True:
        select.select([master], [], [])
        buffer += os.read(master, 4096)
        for request in requests(buffer):
            if args.silent:
                continue
            replies = [frame(0x6F, b"\x01")] if request is None else answer(records, *request)
            for reply in replies:
                os.write(master, reply)


if __name__ == "__main__":
    main()
