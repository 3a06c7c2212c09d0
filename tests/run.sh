#!/usr/bin/env bash
# Builds the program and runs each job under mono against the stand-in control server.
set -u
cd "$(dirname "$0")/.."
dotnet build -nologo -v q || exit 1
d=/home/operador/server-deploy
mkdir -p /home/operador
if [ -L $d ] || [ ! -e $d ]; then ln -sfn "$PWD/stubs/server-deploy" $d; fi
port=18765
python3 stubs/control_server.py $port PC12=12 PC666=666 'PCX=12; sh x' $'PCN=12\n' 2>/dev/null &
server=$!
trap 'kill $server' EXIT
export HOME=$(mktemp -d) http_proxy=http://127.0.0.1:$port
sleep 1
passed=0 failed=0
scripts='paso-reset-any:\|paso-reboot:'

# check NAME ID WANTED UNWANTED: runs the program for computer ID and greps what it printed.
check() {
  echo "{\"IDComputadora\": \"$2\"}" > "$HOME/param_generales_computadora1.txt"
  local out=$(mono bin/Debug/net48/P_1002_REQUESTRESET.exe 2>&1)
  if grep -q -- "$3" <<<"$out" && ! grep -q -- "$4" <<<"$out"; then
    passed=$((passed + 1))
  else
    failed=$((failed + 1)); echo "FAILED: $1"; echo "$out"
  fi
}

check "no step pending" PC0 "NO hay necesidad de dar reset a ningun paso en la maquina PC0" "$scripts"
check "step 12 runs the reset script" PC12 "paso-reset-any: reset del paso 12" "paso-reboot:"
check "a step sent with a trailing newline still runs" PCN "paso-reset-any: reset del paso 12" "paso-reboot:"
check "step 666 runs the reboot script" PC666 "paso-reboot: reboot" "paso-reset-any:"
check "a code with a space or ; starts nothing" PCX "Cerramos mono" "$scripts"
check "that code was confirmed" PCX "NO hay necesidad" "$scripts"
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
