#!/bin/bash
# Starts CommManager (after ./build.sh) against the controller stand-in: a socat pty pair, the stand-in on /tmp/ttyv1
# with the model (register 0, "Module Version": 7220, the module folder 7xxx/7220) and some settings of the pages
# seeded (sensor 3: 256-289, timed output 3: 300-304, combined output 1's S1: 310-311), its HID side (the USB device
# /tmp/hid/vid_0483&pid_5750#1, same seed) beside it, and the program on /tmp/ttyv0 (COMPara in its AppCfg.dat), with
# the pty shim. The stand-ins print each request they answer (the HID side as "HID ..."); killing the HID side pulls
# the USB device. Quitting the program stops the stand-ins and the pair.
cd "$(dirname "$0")"
export MONO_IOMAP=all
shim=$PWD/stubs/ptyshim/ptyshim.so
seed=$(mktemp)
printf '0=7220\n256=5\n257=85\n258=7\n259=2\n260=40\n261=45\n262=9\n263=95\n264=90\n265=11\n266=120\n267=13\n268=2\n270=84\n271=51\n300=520\n301=30\n302=60\n303=4\n304=1\n310=5\n311=1\n' > "$seed"
# The passwords (engineer 6666, technician 2222, operator 1111) and the serial number 722000001, low word first.
printf '1003=6666\n1004=2222\n1005=1111\n1006=55425\n1007=11016\n' >> "$seed"
# An active shutdown alarm (the first of 16 named alarms, 急停: code 3 in register 513) and six alarm history records
# (0x6000: their count and the newest one's number; record k from 0x6002 + 92k: line voltages and phase currents).
printf '512=16\n513=0x3000\n0x6000=6\n0x6001=5\n' >> "$seed"
for k in 0 1 2 3 4 5; do
  b=$((0x6002 + 92 * k))
  printf '%d=%d\n' $b $((380 + k)) $((b + 1)) $((381 + k)) $((b + 2)) $((382 + k)) $((b + 3)) $((10 + k)) $((b + 4)) $((11 + k)) $((b + 5)) $((12 + k)) >> "$seed"
done
# Sensor 3's curve type (9: custom curve 1 of a temperature sensor) and that curve (8 Y values in ℃, then 8 X values in
# Ω); the calibration page's sensors 1 and 2 (type, curve type, coefficient, current value) and sensor 3's.
printf '1280=9\n' >> "$seed"
i=1281; for v in 150 125 100 80 60 40 20 0 22 40 62 105 185 340 700 1450; do echo "$i=$v" >> "$seed"; i=$((i+1)); done
printf '1344=2\n1345=1\n1378=10000\n1379=80\n1408=3\n1409=1\n1442=10000\n1443=50\n1313=10000\n1314=80\n' >> "$seed"
socat pty,raw,echo=0,link=/tmp/ttyv0 pty,raw,echo=0,link=/tmp/ttyv1 &
pair=$!
while [ ! -e /tmp/ttyv1 ]; do sleep 0.1; done
LD_PRELOAD=$shim mono stubs/Controller/bin/Controller.exe /tmp/ttyv1 "$seed" &
controller=$!
mono stubs/Controller/bin/Controller.exe hid "$seed" &
hid=$!
echo "The controller's HID side (USB) runs as $hid: kill $hid pulls it."
(cd 001_CommManager/bin/Debug && LD_PRELOAD=$shim mono CommManager.exe)
kill $controller $hid $pair 2>/dev/null
rm -f "$seed"
