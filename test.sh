#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb, OpenSSL), builds everything and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null || ! command -v openssl >/dev/null; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-complete xvfb xauth openssl
fi
dotnet build zalvitec.sln -nologo -v q
runner=$(ls "$HOME"/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
results=$(mktemp)
# The tests save settings: a home of their own keeps them out of the user's.
HOME=$(mktemp -d) MONO_IOMAP=all xvfb-run -a mono "$runner" tests/zalvitec.Tests/bin/Debug/zalvitec.Tests.dll -parallel none -noshadow -xml "$results" || true
passed=$(grep -o 'passed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
failed=$(grep -o 'failed="[0-9]*"' "$results" | head -1 | tr -dc 0-9)
echo "${passed:-0} passed, ${failed:-1} failed"
[ "${failed:-1}" = 0 ] && [ "${passed:-0}" -gt 0 ]
