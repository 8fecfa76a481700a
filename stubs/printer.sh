#!/usr/bin/env bash
# Printer stand-in: a printer is a device, so DeskNotes prints to the CUPS queue "PDF" of
# printer-driver-cups-pdf (printed pages land as PDF files under ~/PDF). Safe to run again.
set -euo pipefail

running() { [ "$(LC_ALL=C lpstat -r 2>/dev/null)" = "scheduler is running" ]; }
if ! running; then
	cupsd
	for i in $(seq 50); do running && break; sleep 0.1; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
LC_ALL=C lpstat -d 2>/dev/null | grep -q ': PDF$' || lpadmin -d PDF
