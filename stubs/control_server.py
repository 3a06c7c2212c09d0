# Stand-in for the control server that commands this computer; it is not the real server.
# python3 stubs/control_server.py PORT ID=STEP ... holds the pending step of each computer given
# and serves get_PasoReset and put_PasoReset on 127.0.0.1:PORT, reached through http_proxy.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit, parse_qs

pasos = dict(a.split("=", 1) for a in sys.argv[2:])

class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        comp = parse_qs(url.query).get("IDComputadora", [""])[0]
        if url.path.endswith("/comandosServer/get_PasoReset"):
            body = pasos.get(comp, "-1")
        elif url.path.endswith("/comandosServer/put_PasoReset"):
            body = "OK" if pasos.pop(comp, None) is not None else "-1"
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body.encode())))
        self.end_headers()
        self.wfile.write(body.encode())

HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
