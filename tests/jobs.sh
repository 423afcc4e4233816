#!/usr/bin/env bash
# Plays each job through the two stand-ins and the built plugin.
cd "$(dirname "$0")/.."
for project in src stubs/StreamDeck stubs/DralaLixApi; do dotnet build -v q $project || exit 1; done
bin=bin/Debug/net10.0 api=http://127.0.0.1:28197 pass=0 fail=0
dotnet stubs/DralaLixApi/$bin/DralaLixApi.dll --urls $api >/dev/null & service=$!
until curl -s $api; do sleep 0.2; done
event() { echo "{\"event\":\"$1\",\"action\":\"io.dralalix.$2\",\"context\":\"$3\",\"payload\":{\"settings\":${4:-{\}}}}"; }
show() { echo "{\"event\":\"show$1\",\"context\":\"$2\"}"; }
state() { echo "{\"event\":\"setState\",\"context\":\"$1\",\"payload\":{\"state\":$2}}"; }
check() {
    expected=$(echo '{"event":"registerPlugin","uuid":"io.dralalix"}'; cat; echo end 0)
    actual=$(printf %s "$2" | DRALALIX_API=$api timeout 60 dotnet stubs/StreamDeck/$bin/StreamDeck.dll src/$bin/DralaLix | grep '^{'; echo end ${PIPESTATUS[1]})
    [ "$actual" = "$expected" ] && pass=$((pass + 1)) || { fail=$((fail + 1)); echo "FAILED $1: $actual"; }
}
check start '' </dev/null
check toggle "$(event willAppear toggle a '{"Key":"t"}'; event keyUp toggle a
    event willAppear toggle b '{"Key":"t"}'; event willAppear toggle c '{"Key":"u"}'; echo '{"action":"io.dralalix.toggle"}'
    event keyUp toggle a)" <<< "$(state a 0; show Ok a; state a 1; state b 1; state c 0; show Ok a; state a 0)"
check execute "$(event willAppear executeapplet x; event keyUp executeapplet x
    event willAppear toggle a; event didReceiveSettings executeapplet x '{"Key":"e","Identifier":"i"}'
    event keyUp executeapplet x)" <<< "$(show Alert x; show Alert a; show Ok x)"
kill $service
echo "$pass passed, $fail failed"
[ $fail = 0 ]
