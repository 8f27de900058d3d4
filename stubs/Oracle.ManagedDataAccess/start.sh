#!/usr/bin/env bash
# Stand-in for Oracle's server: starts the local PostgreSQL (installing it where it is missing) and
# creates afresh the database of OracleHelper1's connection string, with oracle_dictionary.sql and
# the project's schema loaded. Run as root.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
command -v pg_lsclusters >/dev/null || { apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql; }
read -r version cluster _ status _ < <(pg_lsclusters -h | head -n 1)
[ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start
export PGOPTIONS="-c client_min_messages=warning"
as_postgres() { runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 "$@"; }
as_postgres -d postgres <<'SQL'
DROP DATABASE IF EXISTS emrdb WITH (FORCE);
DROP ROLE IF EXISTS emruser;
CREATE ROLE emruser LOGIN PASSWORD '<password>';
CREATE DATABASE emrdb OWNER emruser;
ALTER DATABASE emrdb SET search_path = "$user", public, oracle;
SQL
as_postgres -d emrdb -f "$here/oracle_dictionary.sql"
PGPASSWORD='<password>' psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U emruser -d emrdb -f "$here/../../GARROTIX/BLOGTEST.sql"
echo "Oracle stand-in ready: emrdb on 127.0.0.1"
