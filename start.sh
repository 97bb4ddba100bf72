#!/usr/bin/env bash
# Starts the program: MariaDB (setup.sh), the stand-ins of WS_Amazon and SOF over the folder
# stubs/files, and the REST host at HostUrl of src/App.config. Ctrl+C stops it.
set -e
cd "$(dirname "$0")"
bash setup.sh
dotnet build -v q stubs/Services && dotnet build -v q host
mkdir -p stubs/files/s3 stubs/files/sof
mono stubs/Services/bin/Debug/net48/Services.exe stubs/files 8181 8182 program-access-key program-secret-key program sof-clave &
trap "kill $!" EXIT
mono host/bin/Debug/net48/Host.exe
