#!/usr/bin/env bash
# Builds Weather Grabber if needed and starts it under Mono, with the stand-ins of stubs/.
set -e
root=$(cd "$(dirname "$0")" && pwd)
out=$root/WeatherGrabber/bin/Debug/net48
dotnet build "$root/WeatherGrabber" -v q -nologo >/dev/null
. "$root/stubs/env.sh"
# The tray icon and its menu need a system tray.
pgrep -x trayer >/dev/null || { trayer --edge top --align right --widthtype pixel --width 120 --heighttype pixel --height 24 >/dev/null 2>&1 & }
# Programs are started in C:\, which stands for the Windows drive root in the folder it runs from.
mkdir -p "$out/C:\\"
cd "$out"
exec mono WeatherGrabber.exe
