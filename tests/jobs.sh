#!/usr/bin/env bash
# Plays each job through the Stream Deck stand-in and the built plugin.
cd "$(dirname "$0")/.."
for project in src stubs/StreamDeck; do dotnet build -v q $project || exit 1; done
bin=bin/Debug/net10.0 pass=0 fail=0
check() {
    expected=$(echo '{"event":"registerPlugin","uuid":"io.dralalix"}'; cat; echo end 0)
    actual=$(printf %s "$2" | timeout 60 dotnet stubs/StreamDeck/$bin/StreamDeck.dll src/$bin/DralaLix | grep '^{'; echo end ${PIPESTATUS[1]})
    [ "$actual" = "$expected" ] && pass=$((pass + 1)) || { fail=$((fail + 1)); echo "FAILED $1: $actual"; }
}
check start '' </dev/null
echo "$pass passed, $fail failed"
[ $fail = 0 ]
