#!/usr/bin/env bash
# Brings up what the program needs on this machine in place of Windows and SQL Server:
# Mono and Xvfb, the sample database on MariaDB (stubs/mariadb.sh), and a PDF printer
# through CUPS that stands in for a real printer (each job is written as a PDF under ~/PDF).
set -euo pipefail
cd "$(dirname "$0")"
need=()
for pkg in mono-complete xvfb xauth mariadb-server cups printer-driver-cups-pdf; do
    dpkg -s "$pkg" >/dev/null 2>&1 || need+=("$pkg")
done
if [ ${#need[@]} -gt 0 ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq "${need[@]}" >/dev/null
fi
bash mariadb.sh
if ! lpstat -r | grep -q 'is running'; then
    service cups start >/dev/null 2>&1 || cupsd
    for i in $(seq 10); do
        lpstat -r | grep -q 'is running' && break
        sleep 1
    done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
    lpadmin -p PDF -v cups-pdf:/ -E -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
    lpadmin -d PDF
fi
