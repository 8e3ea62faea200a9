# Stand-in for the Minor Planet Center's web site, which serves the NEO Confirmation Page
# (http://cfa-www.harvard.edu/iau/NEO/ToConfirm.html) and can't be reached from here.
# Serves the files of FOLDER (default: www beside this file) by the request's path, also to
# proxy requests, reading each file anew, so that editing it changes the page.
# Usage: python3 server.py PORT [FOLDER]
import http.server
import os
import sys
import urllib.parse

FOLDER = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        path = urllib.parse.urlsplit(self.path).path
        try:
            with open(os.path.join(FOLDER, path.lstrip("/")), "rb") as page:
                body = page.read()
        except OSError:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", "text/html")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
