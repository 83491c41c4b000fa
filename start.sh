#!/bin/bash
cd "$(dirname "$0")"
export MONO_IOMAP=all
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
exec nginx -p "$PWD" -c nginx.conf
