-- The program's database: its parameters and the versions of policy endorsements.
-- The parameters point at the stand-ins of SOF and WS_Amazon on this machine (start.sh).
CREATE DATABASE IF NOT EXISTS program;
CREATE USER IF NOT EXISTS 'program'@'localhost' IDENTIFIED BY 'program';
GRANT SELECT, INSERT, UPDATE, DELETE ON program.* TO 'program'@'localhost';
USE program;
CREATE TABLE IF NOT EXISTS Parametro (
   ParametroSistema VARCHAR(40) NOT NULL,
   ParametroCodigo VARCHAR(40) NOT NULL,
   ParametroValor VARCHAR(1000) NOT NULL,
   PRIMARY KEY (ParametroSistema, ParametroCodigo)
);
CREATE TABLE IF NOT EXISTS PolizaEndoso (
   PolizaNumero BIGINT NOT NULL,
   PolizaEndosoNumeros VARCHAR(100) NOT NULL,
   PolizaVersion INT NOT NULL,
   PRIMARY KEY (PolizaNumero, PolizaEndosoNumeros)
);
REPLACE INTO Parametro VALUES
   ('SOF', 'URL_TOKEN', 'http://127.0.0.1:8182/token'),
   ('SOF', 'USUARIO', 'program'),
   ('SOF', 'CLAVE', 'sof-clave'),
   ('SOF', 'URL_POLIZA', 'http://127.0.0.1:8182/poliza/%1-%2.pdf?token=%3'),
   ('SOF', 'URL_POLIZA_ENDOSO', 'http://127.0.0.1:8182/endoso/%1-%2.pdf?token=%3'),
   ('AMAZON', 'ACCESS_KEY', 'program-access-key'),
   ('AMAZON', 'SECRET_ACCESS_KEY', 'program-secret-key');
