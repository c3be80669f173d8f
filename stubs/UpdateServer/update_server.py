#!/usr/bin/env python3
"""Stand-in for the update server that WebDownloader talks to.

Serves a folder over HTTP on 127.0.0.1 (GET, the files under it) and stores uploads under it (POST:
a multipart file upload, as WebClient.UploadFile sends, is stored under the request path as a file
named by the request path; any other body, as WebClient.UploadString sends, is stored as is).
Both uploads answer with the MD5 of what was stored. Requests need HTTP Basic authentication with
the user name and password given; others get 401 with a Basic challenge, which WebClient answers.

Usage: update_server.py --port 8081 --root <folder> --user <name> --password <password>
"""
import argparse, base64, hashlib, http.server, os, urllib.parse


class Handler(http.server.BaseHTTPRequestHandler):
    root = user = password = None

    def authorized(self):
        expected = "Basic " + base64.b64encode(("%s:%s" % (self.user, self.password)).encode()).decode()
        if self.headers.get("Authorization") == expected:
            return True
        self.send_response(401)
        self.send_header("WWW-Authenticate", 'Basic realm="update"')
        self.send_header("Content-Length", "0")
        self.end_headers()
        return False

    def local_path(self):
        relative = urllib.parse.unquote(urllib.parse.urlparse(self.path).path).replace("\\", "/").lstrip("/")
        path = os.path.realpath(os.path.join(self.root, relative))
        return path if path.startswith(os.path.realpath(self.root) + os.sep) else None

    def answer(self, status, body=b""):
        self.send_response(status)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_GET(self):
        if not self.authorized():
            return
        path = self.local_path()
        if path is None or not os.path.isfile(path):
            return self.answer(404)
        with open(path, "rb") as f:
            self.answer(200, f.read())

    def do_POST(self):
        if not self.authorized():
            return
        path = self.local_path()
        if path is None:
            return self.answer(403)
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        content_type = self.headers.get("Content-Type", "")
        if content_type.startswith("multipart/form-data"):
            boundary = b"--" + content_type.split("boundary=", 1)[1].strip('"').encode()
            part = body.split(boundary)[1]
            body = part.split(b"\r\n\r\n", 1)[1][:-2]  # headers, then content up to the CRLF before the boundary
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path, "wb") as f:
            f.write(body)
        self.answer(200, hashlib.md5(body).hexdigest().encode())

    def log_message(self, *args):
        pass


def main():
    parser = argparse.ArgumentParser(description="update server stand-in")
    parser.add_argument("--port", type=int, required=True)
    parser.add_argument("--root", required=True)
    parser.add_argument("--user", required=True)
    parser.add_argument("--password", required=True)
    args = parser.parse_args()
    Handler.root, Handler.user, Handler.password = args.root, args.user, args.password
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    print("ready", args.port, flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
