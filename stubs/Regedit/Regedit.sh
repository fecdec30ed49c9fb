#!/bin/sh
# Stand-in for regedit.exe, started by the programs by its bare name "Regedit" through PATH (with
# UseShellExecute). Mono would hand Regedit.exe found that way to the runtime by that bare name,
# which the runtime then cannot open, so this launcher, built into bin/system/ as "Regedit", runs
# the Regedit.exe beside it.
exec mono "$(dirname "$0")/Regedit.exe" "$@"
