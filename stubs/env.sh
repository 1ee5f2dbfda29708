# Sourced by start.sh and test.sh with $root (the checkout) and $out (the program's output folder):
# starts the stand-ins of stubs/ unless they run, and points the program at them.
WG_PORT=${WG_PORT:-8765}
if ! (exec 3<>/dev/tcp/127.0.0.1/$WG_PORT) 2>/dev/null; then
  python3 "$root/stubs/weather/server.py" "$WG_PORT" >/dev/null 2>&1 &
  for i in 1 2 3 4 5 6 7 8 9 10; do (exec 3<>/dev/tcp/127.0.0.1/$WG_PORT) 2>/dev/null && break; sleep 0.5; done
fi
if [ -z "$DISPLAY" ]; then
  pgrep -f "Xvfb :99" >/dev/null || { rm -f /tmp/.X99-lock; Xvfb :99 -screen 0 1024x768x24 >/dev/null 2>&1 & sleep 2; }
  export DISPLAY=:99
fi
export http_proxy=http://127.0.0.1:$WG_PORT MONO_IOMAP=all
# Windows always has the machine-wide Run key; Mono's registry makes it only on first write.
mkdir -p /etc/mono/registry/LocalMachine/software/microsoft/windows/currentversion/run
# The launcher stand-ins of stubs/bin log to LAUNCH_LOG; EventLog entries go to a local folder.
mkdir -p "$out/eventlog"
export PATH=$root/stubs/bin:$PATH LAUNCH_LOG=$out/launch.log MONO_EVENTLOG_TYPE=local:$out/eventlog
