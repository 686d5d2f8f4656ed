#!/usr/bin/env bash
# Starts the MariaDB server that the program and the tests use, on 127.0.0.1, with a data directory
# of its own and lower_case_table_names=1 (the code names its tables in mixed case). The account is
# the one that the program's settings name by default (Properties/Settings.Designer.cs: MySQLUserName
# root, MySQLUserPassword YOUR_MYSQL_PASSWORD). Does nothing when a server already answers on the port.
#   RDT_DB_PORT  port, default 3306
#   RDT_DB_DIR   data directory, default /tmp/rdt-mariadb-<port>; created on the first start
set -euo pipefail
PATH="$PATH:/usr/sbin:/usr/bin"
port="${RDT_DB_PORT:-3306}"
dir="${RDT_DB_DIR:-/tmp/rdt-mariadb-$port}"
ping() { mariadb-admin --no-defaults --protocol=tcp -h 127.0.0.1 -P "$port" ping >/dev/null 2>&1; }
if ping; then
    exit 0
fi

# mariadbd does not run as root: as root it runs as the mysql account, which then owns the directory.
as_user=()
if [ "$(id -u)" = 0 ]; then
    as_user=(--user=mysql)
fi
mkdir -p "$dir"
cat >"$dir/my.cnf" <<CNF
[mysqld]
datadir=$dir/data
socket=$dir/mysqld.sock
pid-file=$dir/mysqld.pid
log-error=$dir/mysqld.err
bind-address=127.0.0.1
port=$port
skip-name-resolve
lower_case_table_names=1
CNF
cat >"$dir/init.sql" <<SQL
CREATE USER IF NOT EXISTS 'root'@'127.0.0.1' IDENTIFIED BY 'YOUR_MYSQL_PASSWORD';
GRANT ALL PRIVILEGES ON *.* TO 'root'@'127.0.0.1' WITH GRANT OPTION;
SQL
if [ ${#as_user[@]} -gt 0 ]; then
    chown -R mysql: "$dir"
fi
if [ ! -d "$dir/data/mysql" ]; then
    mariadb-install-db --defaults-file="$dir/my.cnf" "${as_user[@]}" --skip-test-db >"$dir/install.log" 2>&1
fi
nohup mariadbd --defaults-file="$dir/my.cnf" "${as_user[@]}" --init-file="$dir/init.sql" >/dev/null 2>&1 &
for _ in $(seq 60); do
    if ping; then
        exit 0
    fi
    sleep 0.5
done
echo "MariaDB did not start on 127.0.0.1:$port; see $dir/mysqld.err" >&2
exit 1
