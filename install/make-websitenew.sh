#!/bin/sh
# Writes install/websitenew.xml (AES-ECB with ConfigInfo.ConfigKey, base64, as the hall reads it)
# for the stand-in server at its default ports; the server serves the same file in ConfigData.zip.
cd "$(dirname "$0")/.." && dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll website > install/websitenew.xml
