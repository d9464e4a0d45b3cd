#!/bin/bash
# Installs what is missing (Debian's packages), starts MariaDB and creates the repository database
# (which is also the SAP company database of the stand-in) with the project's own user, afresh.
set -e
cd "$(dirname "$0")"

faltan=""
command -v mono >/dev/null || faltan="$faltan mono-devel"
command -v mariadbd >/dev/null || [ -x /usr/sbin/mariadbd ] || faltan="$faltan mariadb-server"
if [ -n "$faltan" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $faltan
fi

mariadb-admin ping >/dev/null 2>&1 || service mariadb start

mariadb -e "DROP DATABASE IF EXISTS integracion;
CREATE DATABASE integracion CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'integracion'@'localhost' IDENTIFIED BY 'Integracion.2026';
GRANT ALL PRIVILEGES ON integracion.* TO 'integracion'@'localhost';"
mariadb integracion < src/BaseDatos/Integracion.sql
# PropiedadDAO.ObtenerValorAsociado reads SAP's user table as [@HEIN_CORRESPONDENCIA]
mariadb -e "SET GLOBAL sql_mode = 'STRICT_TRANS_TABLES,ERROR_FOR_DIVISION_BY_ZERO,NO_AUTO_CREATE_USER,NO_ENGINE_SUBSTITUTION,MSSQL'"
