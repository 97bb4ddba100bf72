#!/usr/bin/env bash
# Installs Mono and MariaDB from Debian's packages where they are missing, starts MariaDB
# and loads the program's schema (src/schema.sql).
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v mariadbd >/dev/null; then
   apt-get update
   DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mariadb-server
fi
mariadb-admin ping >/dev/null 2>&1 || service mariadb start
mariadb < src/schema.sql
