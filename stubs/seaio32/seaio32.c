/*
 * Stand-in for seaio32.dll, the driver DLL of the Norrotec GPIO card (SeaIO) that
 * Norrotec.SeaIOClassic calls through DllImport. It is not the driver: no card and no driver can
 * be had here, so this keeps one card's ports in a small file, so that a run or a test can set
 * the inputs and read the relays while the program's own code drives the card.
 *
 * The card: device number 0, 16 opto inputs and 16 relays. The file (path in SEAIO32_PORTS, else
 * /tmp/seaio32.ports) holds its four ports, one byte each: ports 0-1 the inputs (optos 1-16),
 * ports 2-3 the relays (relays 1-16). A missing file reads as all off.
 * Only the functions the program calls are here. Mono loads it as libseaio32.so; build:
 *     gcc -shared -fPIC -o libseaio32.so seaio32.c
 */
#include <stdio.h>
#include <stdlib.h>

enum { SEAIO_NONE = 0, SEAIO_PARAMETER = 1, SEAIO_INVALID_NAME = 4, SEAIO_GENERAL = 9, SEAIO_INVALID_HANDLE = 13 };
enum { PORTS = 4, PORTS_IN = 2, PORTS_OUT = 2, HANDLE = 1 };

#pragma pack(push, 4)
typedef struct {            /* SeaIOClassic.AdapterInfo */
    unsigned int Reserved0, Reserved1, Reserved2;
    unsigned char Reserved3, Reserved4, DigitalToAnalogChannelCount, AnalogToDigitalChannelCount;
    unsigned int StateCapabilities;
    short CardNumber, BaseIO;
    unsigned char PortInCount, PortOutCount, PortCount, Enabled;
    short Irq;
} AdapterInfo;
#pragma pack(pop)

static const char *ports_path(void)
{
    const char *p = getenv("SEAIO32_PORTS");
    return p && *p ? p : "/tmp/seaio32.ports";
}

static void read_ports(unsigned char ports[PORTS])
{
    FILE *f = fopen(ports_path(), "rb");
    size_t n = 0;
    if (f) { n = fread(ports, 1, PORTS, f); fclose(f); }
    for (; n < PORTS; n++) ports[n] = 0;
}

static int write_ports(const unsigned char ports[PORTS])
{
    FILE *f = fopen(ports_path(), "wb");
    if (!f) return 0;
    size_t n = fwrite(ports, 1, PORTS, f);
    return fclose(f) == 0 && n == PORTS;
}

unsigned int SeaIo_OpenDevice(unsigned short portNumber, int *handle)
{
    if (portNumber != 0) return SEAIO_INVALID_NAME;
    *handle = HANDLE;
    return SEAIO_NONE;
}

/* bitNumber counts the relays: 0 is relay 1 (port 2, bit 0), 15 is relay 16. */
unsigned int SeaIo_WriteBit(int handle, unsigned int bitNumber, int state, int mode)
{
    unsigned char ports[PORTS];
    if (handle != HANDLE) return SEAIO_INVALID_HANDLE;
    if (bitNumber >= PORTS_OUT * 8) return SEAIO_PARAMETER;
    read_ports(ports);
    if (state) ports[PORTS_IN + bitNumber / 8] |= (unsigned char)(1 << (bitNumber % 8));
    else ports[PORTS_IN + bitNumber / 8] &= (unsigned char)~(1 << (bitNumber % 8));
    return write_ports(ports) ? SEAIO_NONE : SEAIO_GENERAL;
}

unsigned int SeaIo_ReadByte(int handle, unsigned int port, unsigned char *data, int mode)
{
    unsigned char ports[PORTS];
    if (handle != HANDLE) return SEAIO_INVALID_HANDLE;
    if (port >= PORTS) return SEAIO_PARAMETER;
    read_ports(ports);
    *data = ports[port];
    return SEAIO_NONE;
}

unsigned int SeaIo_GetAdapterInfo(int handle, AdapterInfo *info)
{
    if (handle != HANDLE) return SEAIO_INVALID_HANDLE;
    AdapterInfo a = { 0 };
    a.CardNumber = 0;
    a.PortInCount = PORTS_IN;
    a.PortOutCount = PORTS_OUT;
    a.PortCount = PORTS;
    a.Enabled = 1;
    *info = a;
    return SEAIO_NONE;
}
