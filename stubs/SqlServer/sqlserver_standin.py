#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server, for DBClient (System.Data.SqlClient) to run against here.

It listens on 127.0.0.1 and speaks as much of the TDS protocol as SqlClient needs: pre-login
without encryption, a SQL-authentication login checked against the user and password it is
given, SQL batches, and remote procedure calls with input, output and return-value parameters,
sp_executesql among them (how SqlClient sends a text command that has parameters). What it
receives runs on one SQLite database (file or :memory:). DATETIME parameters arrive as text that
SQLite compares in order ('2024-03-01 09:30:00.000'); such text goes back to a DATETIME output.

Stored procedures come from a folder: <name>.sql is procedure <name>, statements separated by ';'.
Parameters are bound by name (@name); a procedure has no parameter defaults, so one sent as DEFAULT
(SqlClient's form for a null value) is not supplied and fails the call, as on SQL Server. A SELECT
whose columns are all named after parameters (SELECT 1 AS [@count]) sets those output parameters;
RETURN <expr> sets the return value; any other statement that yields rows is a result set. A result
whose single column is named XML_... goes out as ntext, as SQL Server sends FOR XML results.

Usage: sqlserver_standin.py --port 14330 --user sa --password <password> --procedures <folder> [--database <file>]
"""
import argparse, datetime, os, re, socketserver, sqlite3, struct, threading

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS (code page 1252)
PACKET_SIZE = 4096
SP_EXECUTESQL = 10                                      # procedure id SqlClient sends for sp_executesql
DATETIME_BASE = datetime.datetime(1900, 1, 1)


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(text)]) + data


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def done(token, status=0, count=None):
    if count is not None:
        status |= 0x10
    return bytes([token]) + struct.pack("<HHQ", status, 0, count or 0)


def error(number, message, klass=16):
    body = struct.pack("<iBB", number, 1, klass) + us_varchar(message) + b_varchar("standin") + b_varchar("") + struct.pack("<i", 1)
    return b"\xAA" + struct.pack("<H", len(body)) + body


def env_change(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xE3" + struct.pack("<H", len(body)) + body


# --- values -------------------------------------------------------------------------------------

def column_type(values):
    """TYPE_INFO for a result column from the values SQLite gave."""
    kinds = {type(v) for v in values if v is not None}
    if kinds <= {int}:
        return b"\x26\x08"                              # INTN(8): bigint
    if kinds <= {int, float}:
        return b"\x6D\x08"                              # FLTN(8): float
    if kinds <= {bytes}:
        return b"\xA5" + struct.pack("<H", 8000)        # BIGVARBINARY(8000)
    return b"\xE7" + struct.pack("<H", 8000) + COLLATION  # NVARCHAR(4000)


def encode_value(type_info, value):
    kind = type_info[0]
    if kind in (0x26, 0x6D, 0x68):                      # INTN, FLTN, BITN
        size = type_info[1]
        if value is None:
            return b"\x00"
        if kind == 0x6D:
            return bytes([size]) + struct.pack("<d" if size == 8 else "<f", float(value))
        return bytes([size]) + int(value).to_bytes(size, "little", signed=True)
    if kind in (0xE7, 0xA7, 0xA5):                      # NVARCHAR, BIGVARCHAR, BIGVARBINARY
        if value is None:
            return b"\xFF\xFF"
        if kind == 0xA5:
            data = bytes(value)
        else:
            data = str(value).encode("utf-16-le" if kind == 0xE7 else "cp1252", "replace")
        return struct.pack("<H", len(data)) + data
    if kind == 0x63:                                    # NTEXT
        if value is None:
            return b"\x00"
        data = str(value).encode("utf-16-le")
        return b"\x10" + b"\x00" * 16 + b"\x00" * 8 + struct.pack("<i", len(data)) + data
    if kind == 0x6F:                                    # DATETIMN(8): days since 1900, 1/300 s ticks
        if value is None:
            return b"\x00"
        since = datetime.datetime.fromisoformat(str(value)) - DATETIME_BASE
        ticks = round((since.seconds + since.microseconds / 1000000) * 300)
        return b"\x08" + struct.pack("<iI", since.days, ticks)
    raise ValueError("type 0x%02X" % kind)


def read_type_info(data, pos):
    """TYPE_INFO of an RPC parameter; returns (type_info bytes, new position)."""
    kind = data[pos]
    if kind in (0x26, 0x6D, 0x68, 0x6E, 0x6F):          # INTN, FLTN, BITN, MONEYN, DATETIMN
        return data[pos:pos + 2], pos + 2
    if kind in (0x6A, 0x6C):                            # DECIMALN, NUMERICN: len, precision, scale
        return data[pos:pos + 4], pos + 4
    if kind in (0xE7, 0xA7):                            # NVARCHAR, BIGVARCHAR: maxlen, collation
        return data[pos:pos + 8], pos + 8
    if kind == 0xA5:                                    # BIGVARBINARY: maxlen
        return data[pos:pos + 3], pos + 3
    raise ValueError("unsupported parameter type 0x%02X" % kind)


def read_value(type_info, data, pos):
    kind = type_info[0]
    if kind in (0xE7, 0xA7, 0xA5):
        if struct.unpack_from("<H", type_info, 1)[0] == 0xFFFF:   # PLP (max) value
            total, pos = struct.unpack_from("<Q", data, pos)[0], pos + 8
            chunks = b""
            if total != 0xFFFFFFFFFFFFFFFF:
                while True:
                    size, pos = struct.unpack_from("<I", data, pos)[0], pos + 4
                    if size == 0:
                        break
                    chunks, pos = chunks + data[pos:pos + size], pos + size
                raw = chunks
            else:
                raw = None
        else:
            size, pos = struct.unpack_from("<H", data, pos)[0], pos + 2
            raw = None if size == 0xFFFF else data[pos:pos + size]
            pos += 0 if raw is None else size
        if raw is None:
            return None, pos
        if kind == 0xA5:
            return raw, pos
        return raw.decode("utf-16-le" if kind == 0xE7 else "cp1252"), pos
    size, pos = data[pos], pos + 1
    raw, pos = data[pos:pos + size], pos + size
    if size == 0:
        return None, pos
    if kind == 0x6D:
        return struct.unpack("<d" if size == 8 else "<f", raw)[0], pos
    if kind in (0x6A, 0x6C):
        sign, number = raw[0], int.from_bytes(raw[1:], "little")
        value = number / (10 ** type_info[3])
        return value if sign else -value, pos
    if kind == 0x6E:
        if size == 4:
            return struct.unpack("<i", raw)[0] / 10000, pos
        high, low = struct.unpack("<iI", raw)
        return ((high << 32) | low) / 10000, pos
    if kind == 0x6F:
        if size == 4:
            days, minutes = struct.unpack("<HH", raw)
            at = DATETIME_BASE + datetime.timedelta(days=days, minutes=minutes)
        else:
            days, ticks = struct.unpack("<iI", raw)
            at = DATETIME_BASE + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        return at.isoformat(" ", "milliseconds"), pos
    return int.from_bytes(raw, "little", signed=True), pos


def result_set(cursor, rows, inproc, more=0x01):
    names = [d[0] for d in cursor.description]
    if len(names) == 1 and names[0].upper().startswith("XML_"):
        types = [b"\x63" + struct.pack("<i", 0x7FFFFFFF) + COLLATION + b"\x00"]
    else:
        types = [column_type([row[i] for row in rows]) for i in range(len(names))]
    meta = b"\x81" + struct.pack("<H", len(names))
    for name, type_info in zip(names, types):
        meta += struct.pack("<IH", 0, 0x0009) + type_info + b_varchar(name)   # nullable, updateable unknown
    body = b"".join(b"\xD1" + b"".join(encode_value(t, v) for t, v in zip(types, row)) for row in rows)
    return meta + body + done(0xFF if inproc else 0xFD, more, len(rows))


# --- statements ----------------------------------------------------------------------------------

def split_statements(sql):
    statements, current, quote = [], "", None
    for ch in sql:
        if quote:
            quote = None if ch == quote else quote
        elif ch in "'\"[":
            quote = "]" if ch == "[" else ch
        elif ch == ";":
            statements.append(current)
            current = ""
            continue
        current += ch
    statements.append(current)
    return [s.strip() for s in statements if s.strip()]


class Session:
    def __init__(self, server):
        self.server = server
        self.db = server.db

    def batch(self, sql):
        out = b""
        statements = split_statements(sql)
        try:
            with self.server.lock:
                for number, statement in enumerate(statements, 1):
                    more = 0x01 if number < len(statements) else 0x00
                    cursor = self.db.execute(statement)
                    if cursor.description:
                        out += result_set(cursor, cursor.fetchall(), False, more)
                    else:
                        out += done(0xFD, more, max(cursor.rowcount, 0))
                self.db.commit()
        except sqlite3.Error as exc:
            return out + error(50000, str(exc)) + done(0xFD, 0x02)
        return out or done(0xFD)

    def rpc(self, data):
        pos = struct.unpack_from("<I", data, 0)[0]         # ALL_HEADERS
        length, pos = struct.unpack_from("<H", data, pos)[0], pos + 2
        if length == 0xFFFF:
            name, pos = struct.unpack_from("<H", data, pos)[0], pos + 4                     # id, option flags
            if name != SP_EXECUTESQL:
                return error(2812, "Procedure id %d is not supported." % name) + done(0xFE, 0x02)
        else:
            name, pos = data[pos:pos + 2 * length].decode("utf-16-le"), pos + 2 * length + 2   # name, option flags
        params = []
        while pos < len(data):
            size, pos = data[pos], pos + 1
            pname, pos = data[pos:pos + 2 * size].decode("utf-16-le"), pos + 2 * size
            status, pos = data[pos], pos + 1
            type_info, pos = read_type_info(data, pos)
            value, pos = read_value(type_info, data, pos)
            if status & 0x02 and name != SP_EXECUTESQL:        # sent as DEFAULT (a null value): procedures here have no defaults
                return error(201, "Procedure or function '%s' expects parameter '%s', which was not supplied." % (name, pname)) + done(0xFE, 0x02)
            params.append([pname, bool(status & 0x01), type_info, value])

        if name == SP_EXECUTESQL:                       # @stmt, @params (declarations), then the values
            statements = split_statements(params[0][3])
        else:
            path = os.path.join(self.server.procedures, name.split(".")[-1].strip("[]") + ".sql")
            if not os.path.isfile(path):
                return error(2812, "Could not find stored procedure '%s'." % name) + done(0xFE, 0x02)
            with open(path, encoding="utf-8") as f:
                statements = split_statements(f.read())

        bound = {p[0].lstrip("@"): p[3] for p in params}
        out, status = b"", 0
        try:
            with self.server.lock:
                for statement in statements:
                    match = re.match(r"(?is)^return\s+(.*)$", statement)
                    if match:
                        status = int(self.db.execute("SELECT " + match.group(1), bound).fetchone()[0])
                        break
                    cursor = self.db.execute(statement, bound)
                    if not cursor.description:
                        out += done(0xFF, 0x01, max(cursor.rowcount, 0))
                        continue
                    rows = cursor.fetchall()
                    names = [d[0] for d in cursor.description]
                    if all(n.startswith("@") for n in names):
                        for n, v in zip(names, rows[0] if rows else [None] * len(names)):
                            bound[n[1:]] = v
                    else:
                        out += result_set(cursor, rows, True)
                self.db.commit()
        except sqlite3.Error as exc:
            return out + error(50000, str(exc)) + done(0xFE, 0x02)

        out += b"\x79" + struct.pack("<i", status)
        for ordinal, (pname, output, type_info, _) in enumerate(params):
            if output:
                out += (b"\xAC" + struct.pack("<H", ordinal) + b_varchar(pname) + b"\x01" + struct.pack("<IH", 0, 0x0009)
                        + type_info + encode_value(type_info, bound[pname.lstrip("@")]))
        return out + done(0xFE)


# --- connection ----------------------------------------------------------------------------------

class Handler(socketserver.BaseRequestHandler):
    def read_message(self):
        message, kind = b"", None
        while True:
            header = self.recv_exact(8)
            if header is None:
                return None, None
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            message += self.recv_exact(length - 8)
            if status & 0x01:
                return kind, message

    def recv_exact(self, size):
        data = b""
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, payload, kind=0x04):
        chunk = PACKET_SIZE - 8
        parts = [payload[i:i + chunk] for i in range(0, len(payload), chunk)] or [b""]
        for number, part in enumerate(parts, 1):
            status = 0x01 if number == len(parts) else 0x00
            self.request.sendall(struct.pack(">BBHHBB", kind, status, len(part) + 8, 0, number % 256, 0) + part)

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
        offset = 5 * len(options) + 1
        head, body = b"", b""
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        self.send(head + b"\xFF" + body)

    def login(self, data):
        def field(index):
            offset, length = struct.unpack_from("<HH", data, 36 + 4 * index)
            return data[offset:offset + 2 * length]
        user = field(1).decode("utf-16-le")
        # The login record carries the password with each byte's nibbles swapped and XORed with 0xA5.
        password = bytes(((b ^ 0xA5) << 4 & 0xF0) | ((b ^ 0xA5) >> 4) for b in field(2)).decode("utf-16-le")
        database = field(8).decode("utf-16-le") or "master"
        if user != self.server.user or password != self.server.password:
            self.send(error(18456, "Login failed for user '%s'." % user, 14) + done(0xFD, 0x02))
            return False
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0])
        self.send(env_change(1, b_varchar(database), b_varchar("master"))
                  + env_change(7, bytes([len(COLLATION)]) + COLLATION, b"\x00")
                  + env_change(4, b_varchar(str(PACKET_SIZE)), b_varchar(str(PACKET_SIZE)))
                  + b"\xAD" + struct.pack("<H", len(ack)) + ack + done(0xFD))
        return True

    def handle(self):
        session = Session(self.server)
        while True:
            kind, data = self.read_message()
            if kind is None:
                return
            if kind == 0x12:
                self.prelogin()
            elif kind == 0x10:
                if not self.login(data):
                    return
            elif kind == 0x01:
                skip = struct.unpack_from("<I", data, 0)[0]
                self.send(session.batch(data[skip:].decode("utf-16-le")))
            elif kind == 0x03:
                self.send(session.rpc(data))
            elif kind == 0x06:
                self.send(done(0xFD, 0x20))
            else:
                self.send(error(50000, "Unsupported request type %d." % kind) + done(0xFD, 0x02))


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    parser = argparse.ArgumentParser(description="SQL Server stand-in")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--user", required=True)
    parser.add_argument("--password", required=True)
    parser.add_argument("--procedures", required=True)
    parser.add_argument("--database", default=":memory:")
    args = parser.parse_args()
    server = Server(("127.0.0.1", args.port), Handler)
    server.user, server.password, server.procedures = args.user, args.password, args.procedures
    server.db = sqlite3.connect(args.database, check_same_thread=False)
    server.lock = threading.Lock()
    print("ready", args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
