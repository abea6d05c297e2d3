#!/bin/bash
# Stand-in for the Squeezebox server's MySQL library database: starts a private MariaDB on 127.0.0.1 with its own
# data folder, creates the database `slimserver` (utf8mb4) and a user for Moose, and loads the same seed
# (library.sql) the SlimServer stand-in loads into SQLite, with the track URLs naming the sample music tree.
#
#   stubs/SlimServer/mariadb.sh start PORT [DATADIR] [MUSICROOT]   -> prints the server's pid; data wiped and reloaded
#   stubs/SlimServer/mariadb.sh stop  PORT [DATADIR]
# User/password for Moose: slimserver / pw (override with SLIM_DB_USER / SLIM_DB_PASSWORD).
# mariadbd runs with --old-mode=NO_NULL_COLLATION_IDS so MySql.Data 6.9 can connect (MariaDB >= 10.10).
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ACTION=${1:-start}
PORT=${2:-3307}
DATA=$(mkdir -p "${3:-/tmp/slimserver-mariadb-$PORT}" && cd "${3:-/tmp/slimserver-mariadb-$PORT}" && pwd)
MUSIC=$(cd "${4:-$HERE/../music}" && pwd)
DBUSER=${SLIM_DB_USER:-slimserver}
DBPASS=${SLIM_DB_PASSWORD:-pw}
SOCK="$DATA/mysqld.sock"
PIDFILE="$DATA/mysqld.pid"
ME=$(id -un)

if [ "$ACTION" = stop ]; then
    [ -f "$PIDFILE" ] && kill "$(cat "$PIDFILE")" && echo "stopped $(cat "$PIDFILE")"
    exit 0
fi
[ "$ACTION" = start ] || { echo "usage: $0 start|stop PORT [DATADIR] [MUSICROOT]" >&2; exit 2; }

if [ ! -d "$DATA/db/mysql" ]; then
    mariadb-install-db --no-defaults --datadir="$DATA/db" --user="$ME" --auth-root-authentication-method=normal \
        --skip-test-db > "$DATA/install.log" 2>&1 || { cat "$DATA/install.log" >&2; exit 1; }
fi
if [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
    echo "already running" >&2
else
    setsid mariadbd --no-defaults --datadir="$DATA/db" --port="$PORT" --bind-address=127.0.0.1 --socket="$SOCK" \
        --pid-file="$PIDFILE" --user="$ME" --old-mode=NO_NULL_COLLATION_IDS --character-set-server=utf8mb4 \
        --collation-server=utf8mb4_general_ci --log-error="$DATA/error.log" < /dev/null > /dev/null 2>&1 &
fi
for i in $(seq 1 60); do
    mariadb-admin --no-defaults --socket="$SOCK" -uroot ping > /dev/null 2>&1 && break
    sleep 0.5
done
mariadb-admin --no-defaults --socket="$SOCK" -uroot ping > /dev/null || { cat "$DATA/error.log" >&2; exit 1; }

SQL="mariadb --no-defaults --socket=$SOCK -uroot --default-character-set=utf8mb4"
$SQL <<EOF
DROP DATABASE IF EXISTS slimserver;
CREATE DATABASE slimserver CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE USER IF NOT EXISTS '$DBUSER'@'127.0.0.1' IDENTIFIED BY '$DBPASS';
CREATE USER IF NOT EXISTS '$DBUSER'@'localhost' IDENTIFIED BY '$DBPASS';
GRANT ALL ON slimserver.* TO '$DBUSER'@'127.0.0.1';
GRANT ALL ON slimserver.* TO '$DBUSER'@'localhost';
EOF
# the file URLs name the music root percent-encoded, as the server writes them
ROOTURL=$(python3 -c 'import sys,urllib.parse; print("/".join(urllib.parse.quote(s, safe="") for s in sys.argv[1].split("/")))' "$MUSIC" 2>/dev/null ||
          printf '%s' "$MUSIC" | sed 's/%/%25/g; s/ /%20/g')
sed "s#@MUSICROOT@#$ROOTURL#g" "$HERE/library.sql" | $SQL slimserver
echo "$(cat "$PIDFILE")"
