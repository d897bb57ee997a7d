#!/bin/bash
# Starts Debian's MariaDB when it is not running and loads sample.sql (the database `sample`,
# read by the stand-in for SQL Server Management Objects (SMO) through MySqlConnector), with the
# TCP login assistant/assistant. Rerunnable: the database is dropped and created again.
set -e
cd "$(dirname "$0")"

if ! mysqladmin -uroot ping --silent >/dev/null 2>&1
then
    service mariadb start
fi
for i in $(seq 30)
do
    mysqladmin -uroot ping --silent >/dev/null 2>&1 && break
    sleep 1
done

mysql -uroot < sample.sql
mysql -uroot <<'SQL'
CREATE OR REPLACE USER 'assistant'@'127.0.0.1' IDENTIFIED BY 'assistant';
CREATE OR REPLACE USER 'assistant'@'localhost' IDENTIFIED BY 'assistant';
GRANT ALL PRIVILEGES ON sample.* TO 'assistant'@'127.0.0.1', 'assistant'@'localhost';
SQL
echo "MariaDB is up: database sample, login assistant/assistant"
