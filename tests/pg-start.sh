#!/bin/bash
# Starts a throwaway PostgreSQL cluster on loopback for the farm-database commands (k57851r, VCK, k51951r):
# host, port, user and password from teltano/agrocad/config/weltetra_conexao.txt; database weltetra with MELROVAN/db/schema.sql.
# Usage: tests/pg-start.sh [DATA_DIR]   (default /tmp/weltetra-pg; as root the server runs as user postgres). Stop: pg_ctl -D DATA_DIR stop
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
bin=/usr/lib/postgresql/15/bin
data=${1:-/tmp/weltetra-pg}
set_() { sed -n "s/^$1=//p" "$root/teltano/agrocad/config/weltetra_conexao.txt" | tr -d '\r'; }
host=$(set_ Host); port=$(set_ Port); user=$(set_ Username); pass=$(set_ Password)
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
mkdir -p "$data"; [ "$(id -u)" = 0 ] && chown postgres "$data"
if [ ! -f "$data/PG_VERSION" ]; then
    as_pg "$bin/initdb" -D "$data" -U postgres --auth-local=trust --auth-host=scram-sha-256 >/dev/null
fi
if ! as_pg "$bin/pg_ctl" -D "$data" status >/dev/null 2>&1; then
    as_pg "$bin/pg_ctl" -D "$data" -l "$data/log" -w -o "-h $host -p $port -k $data" start >/dev/null
fi
psql_() { as_pg "$bin/psql" -h "$data" -p "$port" -U postgres -v ON_ERROR_STOP=1 -qAt "$@"; }
if [ -z "$(psql_ -d postgres -c "select 1 from pg_database where datname = 'weltetra'")" ]; then
    psql_ -d postgres -c "create role $user login password '$pass'" -c "create database weltetra owner $user"
    psql_ -d weltetra -U "$user" -f - < "$root/MELROVAN/db/schema.sql"
fi
echo "PostgreSQL on $host:$port, database weltetra ($data)"
