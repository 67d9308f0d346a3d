/*
 * Stand-in for Windows' CryptUI.dll, which does not exist on Linux.
 * It exports the one function that NCryptoki's Utils.ShowCertificate calls,
 * CryptUIDlgViewCertificate: instead of showing the certificate dialog, it prints
 * the title and flags it was handed and returns TRUE.
 * Mono finds it as libCryptUI.so for [DllImport("CryptUI.dll")].
 */
#include <stdint.h>
#include <stdio.h>

/* The leading members of CRYPTUI_VIEWCERTIFICATE_STRUCT, as Utils marshals them. */
struct view_certificate {
    int32_t dwSize;
    void *hwndParent;
    int32_t dwFlags;
    const uint16_t *szTitle; /* UTF-16 */
    const void *pCertContext;
};

int CryptUIDlgViewCertificate(const struct view_certificate *info, int *propertiesChanged)
{
    printf("CryptUIDlgViewCertificate: title \"");
    for (const uint16_t *c = info->szTitle; c && *c; c++)
        putchar(*c < 0x80 ? (int)*c : '?');
    printf("\", flags 0x%08x\n", (unsigned)info->dwFlags);
    fflush(stdout);
    if (propertiesChanged)
        *propertiesChanged = 0;
    return 1;
}
