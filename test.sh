#!/usr/bin/env bash
# Installs Mono, Xvfb and MariaDB where absent, starts MariaDB, makes the test database and its
# user, then runs the tests under Xvfb. MariaDB is left running for the example.
set -e
cd "$(dirname "$0")"
missing=""
for package in mono-complete xvfb xauth mariadb-server; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start
fi
for i in $(seq 60); do
    mysqladmin ping >/dev/null 2>&1 && break
    sleep 1
done
mysql -e "CREATE DATABASE IF NOT EXISTS bridedex_test;
CREATE USER IF NOT EXISTS 'bridedex'@'localhost' IDENTIFIED BY 'bridedex';
GRANT ALL ON bridedex_test.* TO 'bridedex'@'localhost';"
xvfb-run -a dotnet test tests/BrideDex.Utility.Tests
