#!/usr/bin/env bash
# Installs what is missing, builds everything and runs the tests under Mono on X, with the
# weather stand-in server started (see stubs/env.sh).
set -e
root=$(cd "$(dirname "$0")" && pwd)
out=$root/WeatherGrabber/bin/Debug/net48
if ! command -v mono >/dev/null || ! command -v Xvfb >/dev/null || ! command -v trayer >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb trayer
fi
# The build restores from NuGet directly; only the tests go through the stand-in proxy.
dotnet build "$root/WeatherGrabber.sln"
. "$root/stubs/env.sh"
dotnet test --no-build "$root/WeatherGrabber.sln"
