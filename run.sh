#!/usr/bin/env bash
# Runs the site on this machine, installing what it needs (as root, with apt-get):
#   bash run.sh start  builds the site, starts PostgreSQL with the schema and serves the site
#                      with fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080/
#   bash run.sh test   the same, then the tests
#   bash run.sh db     PostgreSQL with the schema only
set -euo pipefail
cd "$(dirname "$0")"
site=$PWD/src/Jalsano_424_FY2022_23
run=$PWD/.run

install() {
    local packages="mono-devel mono-fastcgi-server4 nginx-light postgresql"
    dpkg -s $packages >/dev/null 2>&1 || { apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q $packages; }
}

db() {
    pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
    (cd / && runuser -u postgres -- psql -q) <<'SQL'
SELECT 'CREATE ROLE jalsano LOGIN PASSWORD ''jalsano''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'jalsano')\gexec
SELECT 'CREATE DATABASE jalsano_tds OWNER jalsano' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'jalsano_tds')\gexec
SQL
    PGPASSWORD=jalsano PGOPTIONS="-c client_min_messages=warning" psql -q -h localhost -U jalsano -d jalsano_tds -f "$site/App_Data/schema.sql"
}

start() {
    dotnet build "$site" -nologo -v q
    mkdir -p "$run"
    [ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop || true
    [ -f "$run/fastcgi.pid" ] && kill "$(cat "$run/fastcgi.pid")" 2>/dev/null || true
    cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    server {
        listen 127.0.0.1:8080;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME $site\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
    setsid fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 &
    echo $! > "$run/fastcgi.pid"
    nginx -c "$run/nginx.conf"
    for i in $(seq 60); do
        curl -s -o /dev/null http://127.0.0.1:8080/PrecompiledApp.config && break
        sleep 1
    done
    echo "Serving http://127.0.0.1:8080/TDS_Masters/Acknowledgement_Number_e_Return_Acknowledgement_Number.aspx"
}

case "${1:-}" in
    db) install; db ;;
    start) install; db; start ;;
    test) install; db; start; dotnet test tests/Jalsano.Tests ;;
    *) echo "usage: bash run.sh start|test|db" >&2; exit 2 ;;
esac
