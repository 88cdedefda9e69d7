#!/usr/bin/env bash
# Builds the program (with the tag tool stand-in) and the tests, starts a private MariaDB server on
# loopback for the RadioDJ tests, and runs the tests under Mono and Xvfb.
set -eo pipefail
cd "$(dirname "$0")/.."
root=$(pwd)
dotnet build tests/VisualSegueEditorv2.Tests.csproj -nologo -v q

work=$(mktemp -d)
trap 'test -f "$work/db.pid" && kill "$(cat "$work/db.pid")" 2>/dev/null; rm -rf "$work"' EXIT
# Settings and databases of the program go into this run's own folders.
export XDG_CONFIG_HOME="$work/config" XDG_DATA_HOME="$work/data"
export VSE_TAG_TOOL="$root/src/bin/Debug/net48/Tag.exe"

if command -v mariadb-install-db >/dev/null; then
  port=$(python3 -c 'import socket; s=socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
  mariadb-install-db --no-defaults --datadir="$work/db" --auth-root-authentication-method=normal >/dev/null
  mariadbd --no-defaults --datadir="$work/db" --socket="$work/db.sock" --pid-file="$work/db.pid" \
    --bind-address=127.0.0.1 --port="$port" --skip-name-resolve --user="$(id -un)" >"$work/db.log" 2>&1 &
  for _ in $(seq 60); do mariadb --no-defaults -S "$work/db.sock" -uroot -e 'select 1' >/dev/null 2>&1 && break; sleep 0.5; done
  mariadb --no-defaults -S "$work/db.sock" -uroot -e \
    "CREATE USER 'vse'@'127.0.0.1' IDENTIFIED BY 'vse'; GRANT ALL ON *.* TO 'vse'@'127.0.0.1';"
  export VSE_TEST_MARIADB="Server=127.0.0.1;Port=$port;User ID=vse;Password=vse"
fi

runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
# A home of the run's own: Mono keeps its file dialogs' last folder there (~/.mono/mwf_config).
export HOME="$work/home"
mkdir -p "$HOME"
set +e
# A test stuck on a dialog fails the run instead of hanging it.
timeout 1800 xvfb-run -a -s "-screen 0 1600x1000x24" mono "$runner" tests/bin/Debug/net48/VisualSegueEditorv2.Tests.dll \
  -noshadow -parallel none -noappdomain | tee "$work/out.txt"
rc=${PIPESTATUS[0]}
set -e
# The runner's summary as one closing line: "N passed, N failed".
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' "$work/out.txt" | tail -1 |
  { read -r total errors failed skipped && echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; }
exit "$rc"
