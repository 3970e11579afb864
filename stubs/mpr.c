/* Stand-in for Windows' mpr.dll on machines without it: this machine has no
   network drives, so every drive answers ERROR_NOT_CONNECTED. */
#define ERROR_NOT_CONNECTED 2250

int WNetGetConnection(const unsigned short *localName, unsigned short *remoteName, int *length)
{
    return ERROR_NOT_CONNECTED;
}
