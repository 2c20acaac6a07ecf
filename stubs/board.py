#!/usr/bin/env python3
# Stands in for the sensor board and arcade keypad behind the kiosk screen: a serial line that
# reports shots ("T,r1,r2,r3,r4") and keys ("K,S").
#
# Run it from the folder that holds config.json (the repository root):  python3 stubs/board.py &
# It links a pseudo-terminal at the path config.json's "port" names, makes the FIFO board.in, and
# turns each command written there into one line on the terminal:
#   shot X Y   screen pixels, y from the bottom  ->  T,r1,r2,r3,r4
#   key S      a keypad key (U D L R S M ...)     ->  K,S
import json
import math
import os
import pty
import sys
import tty

FIFO = "board.in"


def readings(cfg, sx, sy):
    """The four readings a board would send for a shot at screen pixel (sx, sy), y from the bottom.

    Worked out as FMath.ClickDebug does: the point in millimetres, its distances to the corners
    (0,0), (0,sh), (sw,sh), (sw,0) in reading units, made relative to the nearest corner. Two
    differences keep the shot where FMath.MathFour reads it back: ConvertXY flips y before it takes
    the offset off, so the y offset goes the other way here, and the op/op1 trim that DataProcessing
    puts on every non-zero reading is taken off (ClickDebug leaves both as they are).
    """
    screen = cfg["screen"]
    if int(cfg.get("type", 0)) == 1:
        sw, sh = screen[5], screen[6]
        ppx, ppy = cfg["mn"][0] / 1080.0, cfg["mn"][1] / 1920.0
        offset, trim = cfg.get("offset_2", [0, 0]), cfg.get("op", [0, 0])
    else:
        sw, sh = screen[0], screen[1]
        ppx = ppy = screen[4]
        offset, trim = cfg.get("offset_1", [0, 0]), cfg.get("op1", [0, 0])
    x = round(sx) * ppx + offset[0]
    y = round(sy) * ppy - offset[1]
    # ClickDebug's unit: mm / spv / xv * 0.001 (the 0.001 as the float it is there).
    unit = screen[3] * screen[2] / 0.0010000000474974513
    d = [math.hypot(x - cx, y - cy) / unit for cx, cy in ((0, 0), (0, sh), (sw, sh), (sw, 0))]
    nearest = min(d)
    out = []
    for v in d:
        v = round(v - nearest)
        if v != 0:
            v = round((v - trim[1]) / (1.0 + trim[0]))
        out.append(int(v))
    return out


def main():
    cfg = json.load(open("config.json", encoding="utf-8"))
    link = cfg["port"].replace("\\", "/")

    master, slave = pty.openpty()
    tty.setraw(slave)
    if os.path.islink(link) or os.path.exists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    if not os.path.exists(FIFO):
        os.mkfifo(FIFO)
    print("board: %s -> %s, commands from %s" % (link, os.ttyname(slave), FIFO), flush=True)

    while True:
        with open(FIFO, encoding="utf-8") as fifo:  # blocks until a writer opens it; EOF reopens
            for command in fifo:
                words = command.split()
                if len(words) == 3 and words[0] == "shot":
                    try:
                        line = "T," + ",".join(str(r) for r in readings(cfg, float(words[1]), float(words[2])))
                    except ValueError:
                        line = None
                elif len(words) == 2 and words[0] == "key":
                    line = "K," + words[1]
                else:
                    line = None
                if line is None:
                    if words:
                        print("board: unknown command: %s" % command.strip(), file=sys.stderr, flush=True)
                    continue
                os.write(master, (line + "\n").encode("ascii"))
                print(line, flush=True)


if __name__ == "__main__":
    try:
        main()
    except KeyboardInterrupt:
        pass
