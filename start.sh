#!/usr/bin/env bash
# Starts the BrariVan! Services stand-in (unless something already listens on its port 8735), then the
# Technician Client with the arguments given to this script. Builds first when the programs are missing.
set -u
cd "$(dirname "$0")"
services=stubs/BrariVanServices/bin/Debug/net48/BrariVanServices.exe
client=src/bin/Debug/net48/TechnicianClient.exe
if [ ! -f "$client" ] || [ ! -f "$services" ]; then
  dotnet build TechnicianClient.sln -v q -nologo >/dev/null || exit 1
fi
listening() { (exec 3<>/dev/tcp/127.0.0.1/8735) 2>/dev/null; }
if ! listening; then
  mono "$services" > "${TMPDIR:-/tmp}/brarivan-services.log" 2>&1 &
  for _ in $(seq 50); do listening && break; sleep 0.2; done
fi
exec mono "$client" "$@"
