#!/bin/bash
# Starts CommManager (after ./build.sh) for the data-centre link: the PeldeZa server (DTUs on 9001, DCC clients on
# 9002), the DTU stand-in 1001 logged on to it with the controller stand-in behind it on a socat pty pair (the DTU on
# /tmp/ttyv2, the controller on /tmp/ttyv3, seeded as start-commmanager.sh does), then the program; choose
# "通过数据中心连接" on the page 连接设置, then the DTU in the window 数据中心. The stand-ins print what passes.
# Quitting the program stops the others.
cd "$(dirname "$0")"
export MONO_IOMAP=all
shim=$PWD/stubs/ptyshim/ptyshim.so
seed=$(mktemp)
printf '0=7220\n256=5\n257=85\n258=7\n259=2\n260=40\n261=45\n262=9\n263=95\n264=90\n265=11\n266=120\n267=13\n268=2\n270=84\n271=51\n300=520\n301=30\n302=60\n303=4\n304=1\n310=5\n311=1\n1003=6666\n1004=2222\n1005=1111\n1006=55425\n1007=11016\n' > "$seed"
socat pty,raw,echo=0,link=/tmp/ttyv2 pty,raw,echo=0,link=/tmp/ttyv3 &
pair=$!
while [ ! -e /tmp/ttyv3 ]; do sleep 0.1; done
LD_PRELOAD=$shim mono stubs/Controller/bin/Controller.exe /tmp/ttyv3 "$seed" &
controller=$!
mono 004_PeldeZa/bin/PeldeZa.exe < /dev/null &
server=$!
sleep 3
LD_PRELOAD=$shim mono stubs/PeldeZaDTU/bin/PeldeZaDTU.exe 127.0.0.1 9001 1001 dtu123 com=/tmp/ttyv2 &
dtu=$!
(cd 001_CommManager/bin/Debug && LD_PRELOAD=$shim mono CommManager.exe)
kill $dtu $server $controller $pair
rm -f "$seed"
