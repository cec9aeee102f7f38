#!/usr/bin/env python3
"""Stand-in for usbmuxd and the iOS devices behind it.
Each line on stdin plugs in, or pulls out, the device with that serial number."""
import os, socket, struct, sys, threading

PATH = "/var/run/usbmuxd"
devices, listeners, lock = {}, [], threading.Lock()

def packet(kind, payload):
    return struct.pack("<4I", 16 + len(payload), 0, kind, 0) + payload

def device_add(serial):
    return packet(4, struct.pack("<IH256sHI", devices[serial], 0, serial.encode(), 0, 0))

def send(data):
    for client in listeners[:]:
        try:
            client.sendall(data)
        except OSError:
            listeners.remove(client)

def serve(server):
    while True:
        client = server.accept()[0]
        client.recv(16)
        with lock:
            client.sendall(packet(1, struct.pack("<I", 0)))
            for serial in devices:
                client.sendall(device_add(serial))
            listeners.append(client)

if os.path.exists(PATH):
    os.remove(PATH)
server = socket.socket(socket.AF_UNIX)
server.bind(PATH)
server.listen()
threading.Thread(target=serve, args=(server,), daemon=True).start()
next_id = 1
for line in sys.stdin:
    serial = line.strip()
    with lock:
        if serial in devices:
            send(packet(5, struct.pack("<I", devices.pop(serial))))
        else:
            devices[serial] = next_id
            next_id += 1
            send(device_add(serial))
