#!/usr/bin/env bash
# WebBillPrinter on this machine: PostgreSQL, Mono's FastCGI server and nginx on http://127.0.0.1:8080/.
#   scripts/site.sh start   install what is missing, build, create the database if it is new, start the site
#   scripts/site.sh test    the same on a fresh database, then run the tests and stop the site
#   scripts/site.sh stop    stop the site
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
run=/tmp/webbillprinter
db=webbillprinter

install() {
  local missing=()
  command -v mcs >/dev/null || missing+=(mono-devel)
  command -v fastcgi-mono-server4 >/dev/null || missing+=(mono-fastcgi-server4)
  command -v nginx >/dev/null || missing+=(nginx-light)
  command -v pg_ctlcluster >/dev/null && ls /etc/postgresql/*/main >/dev/null 2>&1 || missing+=(postgresql)
  command -v curl >/dev/null || missing+=(curl)
  if [ ${#missing[@]} -gt 0 ]; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends "${missing[@]}"
  fi
}

database() {  # $1 = fresh: drop and load db/schema.sql anew
  local version
  version=$(ls /etc/postgresql | sort -n | tail -n 1)
  if ! pg_isready -q; then  # a server killed with its session leaves its pid files, and a later process with that pid passes for it
    rm -f "/var/lib/postgresql/$version/main/postmaster.pid" "/var/run/postgresql/$version-main.pid" /var/run/postgresql/.s.PGSQL.*.lock
    pg_ctlcluster "$version" main start
  fi
  su postgres -c "psql -qAtc \"SELECT 1 FROM pg_roles WHERE rolname='$db'\"" | grep -q 1 ||
    su postgres -c "psql -qc \"CREATE ROLE $db LOGIN PASSWORD '$db'\""
  [ "${1:-}" = fresh ] && su postgres -c "dropdb --if-exists --force $db"
  if ! su postgres -c "psql -qAtc \"SELECT 1 FROM pg_database WHERE datname='$db'\"" | grep -q 1; then
    su postgres -c "createdb -O $db $db"
    PGPASSWORD=$db psql -q -h localhost -U $db -d $db -v ON_ERROR_STOP=1 -f "$top/db/schema.sql"
  fi
}

start() {
  dotnet build "$top/src/WebBillPrinter.csproj" -nologo -v q
  mkdir -p "$run"
  export MONO_IOMAP=all LANG=C.UTF-8
  nohup fastcgi-mono-server4 /applications=/:"$top/src" /socket=tcp:127.0.0.1:9000 >"$run/mono.log" 2>&1 &
  echo $! >"$run/mono.pid"
  cat >"$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  include /etc/nginx/mime.types;
  access_log off;
  server {
    listen 127.0.0.1:8080;
    root $top/src;
    index Default.aspx;
    location = /stubs/sapdbreader.html { root $top; }
    location ~* \.(aspx|axd)\$ {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:9000;
    }
  }
}
CONF
  nginx -c "$run/nginx.conf" -p "$run"
  for _ in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:8080/pages/error.aspx?msg=ok" && { echo "site on http://127.0.0.1:8080/"; return; }
    sleep 1
  done
  echo "the site did not answer; see $run/mono.log" >&2
  exit 1
}

stop() {
  [ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -p "$run" -s stop 2>/dev/null || true
  [ -f "$run/mono.pid" ] && kill "$(cat "$run/mono.pid")" 2>/dev/null || true
  rm -f "$run/mono.pid"
}

case "${1:-}" in
  start) install; stop; database; start ;;
  test)
    install; stop; database fresh; start
    trap stop EXIT
    dotnet test "$top/tests/WebBillPrinter.Tests.csproj" -nologo ;;
  stop) stop ;;
  *) echo "usage: $0 start|test|stop" >&2; exit 2 ;;
esac
