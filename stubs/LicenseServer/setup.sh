#!/usr/bin/env bash
# Machine setup for the licence stand-in (run as root): points the licence host names that
# ValteRio's UserManager names at this machine, makes the stand-in's certificate for them (once)
# and has Mono trust it.
set -euo pipefail
dir="$(cd "$(dirname "$0")" && pwd)/certificate"
grep -q ' wsu.services.example' /etc/hosts || echo '127.0.0.1 wsu.services.example id.identity.example' >> /etc/hosts
if [ ! -f "$dir/licence.pem" ]; then
    mkdir -p "$dir"
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj '/CN=wsu.services.example' \
        -addext 'subjectAltName=DNS:wsu.services.example,DNS:id.identity.example' \
        -keyout "$dir/licence.key" -out "$dir/licence.pem" 2>/dev/null
fi
cert-sync --user "$dir/licence.pem" >/dev/null
