#!/usr/bin/env bash
# The example data source: a private PostgreSQL cluster on a loopback port, with an ODBC DSN
# "exceldbtools" in an odbc.ini of its own, and a small "products" table.
#   source examples/datasource/postgres.sh DIR [PORT]   (sets ODBCINI; stop with pg_stop)
# PostgreSQL refuses to run as root, so the cluster runs as the postgres user when we are root.
PGDIR=$(realpath -m "${1:?data folder}"); PGPORT=${2:-54329}; export PGPORT
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
as_pg() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi; }
mkdir -p "$PGDIR" && chmod 777 "$PGDIR"
if [ ! -d "$PGDIR/cluster" ]; then
  as_pg "$PGBIN/initdb" -D "$PGDIR/cluster" -U postgres -A trust >/dev/null
fi
as_pg "$PGBIN/pg_ctl" -D "$PGDIR/cluster" -l "$PGDIR/postgres.log" -w \
  -o "-p $PGPORT -k $PGDIR -c listen_addresses=127.0.0.1" start >/dev/null
psql -h 127.0.0.1 -U postgres -qAt -c "SELECT 1 FROM pg_database WHERE datname='exceldb'" | grep -q 1 ||
  psql -h 127.0.0.1 -U postgres -q -c "CREATE DATABASE exceldb"
psql -h 127.0.0.1 -U postgres -d exceldb -q <<'SQL'
CREATE TABLE IF NOT EXISTS products (code varchar(10) PRIMARY KEY, name varchar(40), price numeric(10,2), region varchar(10));
INSERT INTO products VALUES ('A1', 'Apple', 1.50, 'north'), ('B2', 'Banana', 0.25, 'south'), ('C3', 'Cherry', 4.00, 'north')
  ON CONFLICT DO NOTHING;
SQL
cat > "$PGDIR/odbc.ini" <<INI
[exceldbtools]
Driver = PostgreSQL Unicode
Servername = 127.0.0.1
Port = $PGPORT
Database = exceldb
Username = postgres
INI
export ODBCINI="$PGDIR/odbc.ini"
pg_stop() { as_pg "$PGBIN/pg_ctl" -D "$PGDIR/cluster" -m fast stop >/dev/null; }
