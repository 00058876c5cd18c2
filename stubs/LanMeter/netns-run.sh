#!/bin/bash
# Closed network for LAN searches (part of the LAN meter stand-in, see LanMeter.cs).
# Makes two network namespaces joined only by a veth pair with addresses of their own
# (10.200.0.1 for the command, 10.200.0.2 for the meter), starts the LanMeter stand-in in the meter's
# namespace, runs the command in the other one and removes both namespaces afterwards. Neither
# namespace has any other interface, so no packet leaves them. Needs root (ip netns).
#
# usage: netns-run.sh [LanMeter arguments] -- command [arguments]
#   With no LanMeter arguments no stand-in is started (a network with no meter).
#   The command sees LANMETER_IP (the stand-in's address) in its environment.
#   LANMETER_NETNS sets the namespace names (<name>h for the command, <name>m for the meter);
#   "ready" is printed once the stand-in listens, before the command starts.
#   LANMETER_EXE is the stand-in (default: its build output); LANMETER_LOG, if set, receives its log.
# example: netns-run.sh MZC310S MZC-310S 1.05 B7654 cells.txt -- mono NorveLorExample.exe
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="${LANMETER_EXE:-$here/bin/Debug/net48/LanMeter.exe}"
standin=()
while [ $# -gt 0 ] && [ "$1" != "--" ]; do standin+=("$1"); shift; done
[ "$1" = "--" ] && [ $# -gt 1 ] || { echo "usage: $0 [LanMeter arguments] -- command [arguments]" >&2; exit 2; }
shift
ns="${LANMETER_NETNS:-lanmeter$$}"
h="${ns}h"; m="${ns}m"
pid=""
log=$(mktemp)
cleanup() {
	[ -n "$pid" ] && kill "$pid" 2>/dev/null
	ip netns del "$h" 2>/dev/null
	ip netns del "$m" 2>/dev/null
	rm -f "$log"
}
trap cleanup EXIT
ip netns add "$h"
ip netns add "$m"
ip -n "$h" link add veth0 type veth peer name veth1 netns "$m"
ip -n "$h" addr add 10.200.0.1/24 broadcast 10.200.0.255 dev veth0
ip -n "$m" addr add 10.200.0.2/24 broadcast 10.200.0.255 dev veth1
for x in "$h veth0" "$m veth1"; do
	read -r n dev <<< "$x"
	ip -n "$n" link set lo up
	ip -n "$n" link set "$dev" up
done
if [ ${#standin[@]} -gt 0 ]; then
	ip netns exec "$m" mono "$exe" "${standin[@]}" > "$log" 2>&1 &
	pid=$!
	for i in $(seq 100); do grep -q "^LanMeter" "$log" && break; kill -0 "$pid" 2>/dev/null || break; sleep 0.1; done
	grep -q "^LanMeter" "$log" || { cat "$log" >&2; exit 1; }
fi
echo ready
set +e
LANMETER_IP=10.200.0.2 ip netns exec "$h" "$@"
rc=$?
[ -n "$pid" ] && [ -n "$LANMETER_LOG" ] && cp "$log" "$LANMETER_LOG"
exit $rc
