#!/usr/bin/env bash
# Starts the web service stand-in, then the Excel stand-in's window with the add-in loaded.
# An optional CSV file opens into the first sheet: ./start.sh texts.csv
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
port=8765
service=http://127.0.0.1:$port
mono stubs/WebService/bin/Debug/WebService.exe $port &
trap 'kill $!' EXIT
host=(mono stubs/ExcelStandIn/bin/Debug/ExcelStandIn.exe src/zalvitec/bin/Debug/zalvitec.dll "$@"
    --set UseProxy=True --set ProxyHost=127.0.0.1 --set ProxyPort=$port
    --set TwitterAPI_searchUrl=$service/2/tweets/search/recent --set Facebook_graphUrl=$service/v3.2/
    --set TwitterAPI_consumerKey=demo-twitter-key --set TwitterAPI_consumerSecret=demo-twitter-secret --set Facebook_access_token=demo-token)
if [ -n "${DISPLAY:-}" ]; then "${host[@]}"; else xvfb-run -a "${host[@]}"; fi
