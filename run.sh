#!/usr/bin/env bash
# Builds the library into bin/ and starts, on 127.0.0.1 only: PostgreSQL (port 5433) with a fresh
# database from db/, and the page through nginx and fastcgi-mono-server4 twice: the client site on
# port 8080 and the admin site (a copy of the web root with IsAdminUser on) on port 8081.
#   ./run.sh        start, and stay up until stopped (Ctrl-C)
#   ./run.sh test   start, run the tests, stop
set -eu
root=$(cd "$(dirname "$0")" && pwd)
work=/tmp/nct-run
pgbin=/usr/lib/postgresql/15/bin

stop() {
    [ -f "$work/nginx.pid" ] && nginx -c "$work/nginx.conf" -s stop 2>/dev/null || true
    for pid in $(cat "$work"/fastcgi-*.pid 2>/dev/null); do kill "$pid" 2>/dev/null || true; done
    [ -d "$work/pg" ] && runuser -u postgres -- "$pgbin/pg_ctl" -D "$work/pg" -m fast stop >/dev/null 2>&1 || true
}

[ -d "$work" ] && stop
rm -rf "$work" /tmp/root-temp-aspnet-0
mkdir -p "$work/admin"
chown postgres "$work"

dotnet build "$root/FT/FT.csproj" -c Release -nologo -v q

runuser -u postgres -- "$pgbin/initdb" -D "$work/pg" -A trust -U postgres >/dev/null
runuser -u postgres -- "$pgbin/pg_ctl" -D "$work/pg" -l "$work/pg.log" -w \
    -o "-c listen_addresses=127.0.0.1 -p 5433 -k $work" start >/dev/null
psql -q -h 127.0.0.1 -p 5433 -U postgres -c "CREATE DATABASE nct"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -p 5433 -U postgres -d nct -f "$root/db/schema.sql" -f "$root/db/seed.sql"

cp -r "$root/src" "$root/stubs" "$root/bin" "$work/admin/"
sed 's/key="IsAdminUser" value="false"/key="IsAdminUser" value="true"/' "$root/web.config" > "$work/admin/web.config"

cat > "$work/nginx.conf" <<EOF
pid $work/nginx.pid;
error_log $work/nginx-error.log;
events {}
http {
    access_log off;
    client_body_temp_path $work/body;
    fastcgi_temp_path $work/fastcgi;
    proxy_temp_path $work/proxy;
    uwsgi_temp_path $work/uwsgi;
    scgi_temp_path $work/scgi;
    server { listen 127.0.0.1:8080; location / { root $root; include $work/fastcgi.inc; fastcgi_pass 127.0.0.1:9080; } }
    server { listen 127.0.0.1:8081; location / { root $work/admin; include $work/fastcgi.inc; fastcgi_pass 127.0.0.1:9081; } }
}
EOF
printf '%s\n' 'include /etc/nginx/fastcgi_params;' 'fastcgi_param PATH_INFO "";' \
    'fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name;' > "$work/fastcgi.inc"

trap stop EXIT
fastcgi-mono-server4 --applications=/:"$root" --socket=tcp:127.0.0.1:9080 > "$work/fastcgi-client.log" 2>&1 &
echo $! > "$work/fastcgi-client.pid"
fastcgi-mono-server4 --applications=/:"$work/admin" --socket=tcp:127.0.0.1:9081 > "$work/fastcgi-admin.log" 2>&1 &
echo $! > "$work/fastcgi-admin.pid"
nginx -c "$work/nginx.conf"

# The first request of each site compiles the pages.
for port in 8080 8081; do
    for i in $(seq 120); do
        curl -sf -o /dev/null "http://127.0.0.1:$port/stubs/SignIn.aspx" && break
        sleep 1
    done
done
echo "client site: http://127.0.0.1:8080/src/frmModifyNCTDetails.aspx"
echo "admin site:  http://127.0.0.1:8081/src/frmModifyNCTDetails.aspx"

if [ "${1:-}" = test ]; then
    dotnet test "$root/tests/NCT.Tests.csproj" -nologo
else
    echo "Up until stopped (Ctrl-C)."
    wait
fi
