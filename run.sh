#!/usr/bin/env bash
# Starts the program's database and the program, or builds and runs the tests.
#   ./run.sh test             build everything and run the tests
#   ./run.sh db-start         start the private PostgreSQL cluster (.pg/, created on first use)
#   ./run.sh db-stop          stop it
#   ./run.sh <job> [args...]  start the program for a job, e.g. ./run.sh template 5
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$PWD
PG=$ROOT/.pg
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
export MONO_IOMAP=all

as_postgres() {
    if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else "$@"; fi
}

db_running() {
    [ -f "$PG/port" ] && as_postgres "$PGBIN/pg_ctl" -D "$PG/data" status >/dev/null 2>&1
}

db_start() {
    if db_running; then export PGPORT=$(cat "$PG/port"); return; fi
    local fresh=0
    if [ ! -d "$PG/data" ]; then
        mkdir -p "$PG/data"
        [ "$(id -u)" = 0 ] && chown -R postgres "$PG"
        as_postgres "$PGBIN/initdb" -D "$PG/data" -U postgres --auth=trust -E UTF8 --locale=C.UTF-8 >/dev/null
        fresh=1
    fi
    PGPORT=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
    export PGPORT
    echo "$PGPORT" > "$PG/port"
    as_postgres "$PGBIN/pg_ctl" -D "$PG/data" -l "$PG/log" -w \
        -o "-p $PGPORT -c listen_addresses=127.0.0.1 -k $PG" start >/dev/null
    if [ $fresh = 1 ]; then
        psql -h 127.0.0.1 -U postgres -q -c "CREATE DATABASE importwizard"
        cat stubs/SqlServer/compat.sql db/schema.sql | psql -h 127.0.0.1 -U postgres -d importwizard -q -v ON_ERROR_STOP=1
    fi
}

db_stop() {
    if [ -f "$PG/data/postmaster.pid" ]; then
        kill -INT "$(head -n 1 "$PG/data/postmaster.pid")"
        while [ -f "$PG/data/postmaster.pid" ]; do sleep 0.2; done
    fi
}

display() {
    if [ -n "${DISPLAY:-}" ]; then "$@"; else xvfb-run -a "$@"; fi
}

run_tests() {
    dotnet build ImportWizard.sln -v q -nologo
    db_start
    local runner=$(ls -d ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48)
    local out=tests/ImportWizard.Tests/bin/Debug/net48
    rm -f "$out/results.xml"
    display mono "$runner/xunit.console.exe" "$out/ImportWizard.Tests.dll" -parallel none -xml "$out/results.xml" || true
    python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0))
except Exception as e:
    print('0 passed, 1 failed (no test results: %s)' % e); sys.exit(1)
print('%d passed, %d failed' % (passed, failed))
sys.exit(1 if failed or not passed else 0)
PY
}

case "${1:-}" in
    test) run_tests ;;
    db-start) db_start; echo "PostgreSQL on 127.0.0.1:$PGPORT" ;;
    db-stop) db_stop ;;
    "") sed -n '2,6p' "$0" | sed 's/^# \{0,1\}//'; exit 2 ;;
    *)
        [ -f src/bin/Debug/net48/ImportWizard.exe ] || dotnet build ImportWizard.sln -v q -nologo
        db_start
        display mono src/bin/Debug/net48/ImportWizard.exe "$@" ;;
esac
