#!/usr/bin/env bash
# Starts the stub server (stubs/Server) on 127.0.0.1 and runs the example against it; the
# arguments are the example's event types and options.
set -euo pipefail
cd "$(dirname "$0")/.."
port=${PORT:-5080}
export OPENMETRICS_REGISTRY=${OPENMETRICS_REGISTRY:-$PWD/example/registry}
dotnet build stubs/Server -v q -nologo
dotnet build example -v q -nologo
dotnet run --no-build --project stubs/Server -- --urls "http://127.0.0.1:$port" --Logging:LogLevel:Default=Warning &
trap 'kill $!' EXIT
until curl -s -o /dev/null "http://127.0.0.1:$port/"; do sleep 0.5; done
dotnet run --no-build --project example -- --AmplitudeUrl="http://127.0.0.1:$port/" --OtlpUrl="http://127.0.0.1:$port/v1/metrics" --Logging:LogLevel:Default=Warning "$@"
