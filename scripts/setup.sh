#!/usr/bin/env bash
# Installs from Debian what the build, the tests and the program need, starts MariaDB, creates the
# databases galrano_fax (with sample rows) and galrano_fax_test from db/schema.sql, the login
# faxrouting/faxrouting, and the ODBC system DSNs GalraNoFax and GalraNoFaxTest. Safe to run again.
set -euo pipefail
cd "$(dirname "$0")/.."
SUDO=""
[ "$(id -u)" = 0 ] || SUDO=sudo

$SUDO apt-get update
$SUDO env DEBIAN_FRONTEND=noninteractive apt-get install -y --no-install-recommends \
    mono-runtime libmono-system-windows-forms4.0-cil libmono-system-data4.0-cil \
    libmono-system-serviceprocess4.0-cil libmono-system-xml-linq4.0-cil mono-devel libgdiplus \
    xvfb xauth imagemagick xdotool xchm python3 unixodbc odbc-mariadb mariadb-server

if ! $SUDO mysqladmin ping >/dev/null 2>&1; then
    $SUDO service mariadb start
fi
for i in $(seq 30); do $SUDO mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done

for db in galrano_fax galrano_fax_test; do
    $SUDO mysql -e "CREATE DATABASE IF NOT EXISTS $db;
        CREATE USER IF NOT EXISTS 'faxrouting'@'localhost' IDENTIFIED BY 'faxrouting';
        GRANT ALL PRIVILEGES ON $db.* TO 'faxrouting'@'localhost';"
    $SUDO mysql "$db" < db/schema.sql
done
$SUDO mysql galrano_fax < db/sample.sql

add_dsn() {
    grep -q "^\[$1\]" /etc/odbc.ini 2>/dev/null && return 0
    printf '\n[%s]\nDriver=MariaDB Unicode\nServer=localhost\nDatabase=%s\n' "$1" "$2" | $SUDO tee -a /etc/odbc.ini >/dev/null
}
add_dsn GalraNoFax galrano_fax
add_dsn GalraNoFaxTest galrano_fax_test
