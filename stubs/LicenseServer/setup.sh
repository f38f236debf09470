#!/usr/bin/env bash
# Machine setup for the licence stand-in (run as root): points the licence host names that
# ValteRio's UserManager names at this machine, makes the stand-in's certificate for them (once per
# machine) and adds it to the machine's trusted certificates, Mono's store included.
set -euo pipefail
cert=/usr/local/share/ca-certificates/licenseserver.crt
key=/etc/ssl/private/licenseserver.key
grep -q ' wsu.services.example' /etc/hosts || echo '127.0.0.1 wsu.services.example id.identity.example' >> /etc/hosts
if [ ! -f "$cert" ] || [ ! -f "$key" ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj '/CN=wsu.services.example' \
        -addext 'subjectAltName=DNS:wsu.services.example,DNS:id.identity.example' \
        -keyout "$key" -out "$cert" 2>/dev/null
fi
# ca-certificates-mono's hook runs cert-sync on the new bundle.
update-ca-certificates >/dev/null
