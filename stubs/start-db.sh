#!/bin/bash
# Stand-in for the Oracle server: starts PostgreSQL 15 as the postgres user, in a data folder of its
# own, on 127.0.0.1 port 1521 (the port DBHelper fixes), creates the database, user and password
# named in src/setting.ini and loads src/schema.sql. Running it again while it runs does no harm.
set -euo pipefail
cd "$(dirname "$0")/.."
BIN=/usr/lib/postgresql/15/bin
DATA=/var/tmp/mydb-postgres
setting() { sed -n "s/^$1=//p" src/setting.ini | tr -d '\r'; }
HOST=$(setting ServerIP) DB=$(setting ServerName) USER_NAME=$(setting UserName) PASS=$(setting UserPass)
as_postgres() { su postgres -s /bin/sh -c "$*"; }

if [ ! -s "$DATA/PG_VERSION" ]; then
    mkdir -p "$DATA" && chown postgres "$DATA"
    as_postgres "$BIN/initdb -D $DATA --auth-local=trust --auth-host=scram-sha-256" >/dev/null
fi
if ! as_postgres "$BIN/pg_ctl -D $DATA status" >/dev/null; then
    as_postgres "$BIN/pg_ctl -D $DATA -l $DATA/server.log -w -o \"-h $HOST -p 1521 -k /tmp\" start"
fi

sql() { as_postgres "psql -h /tmp -p 1521 -d ${2:-postgres} -v ON_ERROR_STOP=1 -qtAc \"$1\""; }
[ "$(sql "SELECT 1 FROM pg_roles WHERE rolname = '$USER_NAME'")" = 1 ] ||
    sql "CREATE ROLE $USER_NAME LOGIN PASSWORD '$PASS'"
[ "$(sql "SELECT 1 FROM pg_database WHERE datname = '$DB'")" = 1 ] ||
    sql "CREATE DATABASE $DB OWNER $USER_NAME"
PGPASSWORD=$PASS PGOPTIONS="-c client_min_messages=warning" psql -h "$HOST" -p 1521 -U "$USER_NAME" -d "$DB" -v ON_ERROR_STOP=1 -q -f src/schema.sql
