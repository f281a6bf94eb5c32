/* Stand-in for ST's DfuSe file library (STDFUFiles.dll, Windows only), the part of it that 002_DFUOperation's
 * STDFUFILES declarations open, read and build .dfu files with: written from those declarations and the public
 * DfuSe file format (prefix "DfuSe", targets "Target" with their image elements, the DFU suffix with its CRC).
 * Mono loads it for "STDFUFiles.dll" as libSTDFUFiles.so beside the program.
 * Built by build.sh: cc -shared -fPIC -o stubs/STDFUFiles/libSTDFUFiles.so stubs/STDFUFiles/stdfufiles.c */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NOERROR 0x12340000u
#define ERR(n) (0x12346000u + (n))
#define BADSUFFIX ERR(2)
#define UNABLETOOPENFILE ERR(3)
#define BADFORMAT ERR(5)
#define BADPARAMETER ERR(8)

typedef struct { unsigned int dwAddress, dwDataLength; unsigned char *Data; } ELEMENT;
typedef struct { unsigned char alternate; char name[256]; unsigned int count; ELEMENT *elems; } IMAGE;
typedef struct { FILE *f; int writing; unsigned short vid, pid, bcd; unsigned int count; IMAGE **images; } DFUFILE;

static unsigned int rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24; }
static void wr32(unsigned char *p, unsigned int v) { p[0] = v; p[1] = v >> 8; p[2] = v >> 16; p[3] = v >> 24; }

/* The DFU suffix CRC: CRC-32 (reflected 0xEDB88320) from 0xFFFFFFFF, without the final inversion. */
static unsigned int dfu_crc(const unsigned char *p, size_t n)
{
    unsigned int crc = 0xFFFFFFFFu;
    while (n--) {
        crc ^= *p++;
        for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & -(crc & 1));
    }
    return crc;
}

unsigned int STDFUFILES_CreateImage(IMAGE **pHandle, unsigned char nAlternate)
{
    IMAGE *img = calloc(1, sizeof(IMAGE));
    img->alternate = nAlternate;
    *pHandle = img;
    return NOERROR;
}

unsigned int STDFUFILES_DestroyImage(IMAGE **pHandle)
{
    IMAGE *img = *pHandle;
    if (!img) return BADPARAMETER;
    for (unsigned int i = 0; i < img->count; i++) free(img->elems[i].Data);
    free(img->elems);
    free(img);
    *pHandle = NULL;
    return NOERROR;
}

unsigned int STDFUFILES_SetImageName(IMAGE *img, const char *name)
{
    strncpy(img->name, name ? name : "", 255);
    return NOERROR;
}

unsigned int STDFUFILES_GetImageName(IMAGE *img, char *name)
{
    strcpy(name, img->name);
    return NOERROR;
}

unsigned int STDFUFILES_GetImageAlternate(IMAGE *img, unsigned char *pAlternate)
{
    *pAlternate = img->alternate;
    return NOERROR;
}

unsigned int STDFUFILES_GetImageNbElement(IMAGE *img, unsigned int *pNbElements)
{
    *pNbElements = img->count;
    return NOERROR;
}

/* Inserts at dwRank (bInsert) or replaces the element there; a rank past the end appends. */
unsigned int STDFUFILES_SetImageElement(IMAGE *img, unsigned int dwRank, int bInsert, ELEMENT el)
{
    if (dwRank > img->count) dwRank = img->count;
    if (bInsert || dwRank == img->count) {
        img->elems = realloc(img->elems, (img->count + 1) * sizeof(ELEMENT));
        memmove(img->elems + dwRank + 1, img->elems + dwRank, (img->count - dwRank) * sizeof(ELEMENT));
        img->count++;
    } else
        free(img->elems[dwRank].Data);
    img->elems[dwRank].dwAddress = el.dwAddress;
    img->elems[dwRank].dwDataLength = el.dwDataLength;
    img->elems[dwRank].Data = malloc(el.dwDataLength ? el.dwDataLength : 1);
    if (el.Data) memcpy(img->elems[dwRank].Data, el.Data, el.dwDataLength);
    return NOERROR;
}

/* Gives the element's address and length; its bytes too where the caller hands in a buffer (Data). */
unsigned int STDFUFILES_GetImageElement(IMAGE *img, unsigned int dwRank, ELEMENT *pElement)
{
    if (dwRank >= img->count) return BADPARAMETER;
    pElement->dwAddress = img->elems[dwRank].dwAddress;
    pElement->dwDataLength = img->elems[dwRank].dwDataLength;
    if (pElement->Data) memcpy(pElement->Data, img->elems[dwRank].Data, pElement->dwDataLength);
    return NOERROR;
}

unsigned int STDFUFILES_CreateNewDFUFile(const char *path, DFUFILE **phFile, unsigned short Vid, unsigned short Pid,
                                         unsigned short Bcd)
{
    FILE *f = fopen(path, "wb");
    if (!f) return UNABLETOOPENFILE;
    DFUFILE *d = calloc(1, sizeof(DFUFILE));
    d->f = f; d->writing = 1; d->vid = Vid; d->pid = Pid; d->bcd = Bcd;
    *phFile = d;
    return NOERROR;
}

/* Keeps a copy of the image; a created file is written out when it is closed. */
unsigned int STDFUFILES_AppendImageToDFUFile(DFUFILE *d, IMAGE *img)
{
    if (!d->writing) return BADPARAMETER;
    IMAGE *copy;
    STDFUFILES_CreateImage(&copy, img->alternate);
    STDFUFILES_SetImageName(copy, img->name);
    for (unsigned int i = 0; i < img->count; i++) STDFUFILES_SetImageElement(copy, i, 1, img->elems[i]);
    d->images = realloc(d->images, (d->count + 1) * sizeof(IMAGE *));
    d->images[d->count++] = copy;
    return NOERROR;
}

static unsigned int parse(DFUFILE *d, const unsigned char *buf, size_t n)
{
    if (n < 16 || buf[n - 8] != 'U' || buf[n - 7] != 'F' || buf[n - 6] != 'D' || buf[n - 5] != 16
        || dfu_crc(buf, n - 4) != rd32(buf + n - 4))
        return BADSUFFIX;
    d->bcd = buf[n - 16] | buf[n - 15] << 8;
    d->pid = buf[n - 14] | buf[n - 13] << 8;
    d->vid = buf[n - 12] | buf[n - 11] << 8;
    if (n < 27 || memcmp(buf, "DfuSe", 5) || rd32(buf + 6) != n - 16) return BADFORMAT;
    size_t pos = 11, end = n - 16;
    for (unsigned int t = 0; t < buf[10]; t++) {
        if (pos + 274 > end || memcmp(buf + pos, "Target", 6)) return BADFORMAT;
        IMAGE *img;
        STDFUFILES_CreateImage(&img, buf[pos + 6]);
        d->images = realloc(d->images, (d->count + 1) * sizeof(IMAGE *));
        d->images[d->count++] = img;
        if (rd32(buf + pos + 7)) memcpy(img->name, buf + pos + 11, 255);
        unsigned int nb = rd32(buf + pos + 270);
        pos += 274;
        for (unsigned int e = 0; e < nb; e++) {
            if (pos + 8 > end || rd32(buf + pos + 4) > end - pos - 8) return BADFORMAT;
            ELEMENT el = { rd32(buf + pos), rd32(buf + pos + 4), (unsigned char *)buf + pos + 8 };
            STDFUFILES_SetImageElement(img, e, 1, el);
            pos += 8 + el.dwDataLength;
        }
    }
    return pos == end ? NOERROR : BADFORMAT;
}

unsigned int STDFUFILES_CloseDFUFile(DFUFILE *d);

unsigned int STDFUFILES_OpenExistingDFUFile(const char *path, DFUFILE **phFile, unsigned short *pVid,
                                            unsigned short *pPid, unsigned short *pBcd, unsigned char *pNbImages)
{
    FILE *f = fopen(path, "rb");
    if (!f) return UNABLETOOPENFILE;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    rewind(f);
    unsigned char *buf = malloc(n > 0 ? n : 1);
    size_t got = fread(buf, 1, n, f);
    fclose(f);
    DFUFILE *d = calloc(1, sizeof(DFUFILE));
    unsigned int r = parse(d, buf, got);
    free(buf);
    if (r != NOERROR) { STDFUFILES_CloseDFUFile(d); return r; }
    *pVid = d->vid; *pPid = d->pid; *pBcd = d->bcd; *pNbImages = d->count;
    *phFile = d;
    return NOERROR;
}

/* Hands out a copy of image Rank, which the caller destroys with STDFUFILES_DestroyImage. */
unsigned int STDFUFILES_ReadImageFromDFUFile(DFUFILE *d, int Rank, IMAGE **pImage)
{
    if (Rank < 0 || (unsigned int)Rank >= d->count) return BADPARAMETER;
    IMAGE *img = d->images[Rank];
    STDFUFILES_CreateImage(pImage, img->alternate);
    STDFUFILES_SetImageName(*pImage, img->name);
    for (unsigned int i = 0; i < img->count; i++) STDFUFILES_SetImageElement(*pImage, i, 1, img->elems[i]);
    return NOERROR;
}

unsigned int STDFUFILES_CloseDFUFile(DFUFILE *d)
{
    unsigned int r = NOERROR;
    if (d->writing) {
        size_t n = 11 + 16;
        for (unsigned int t = 0; t < d->count; t++) {
            n += 274;
            for (unsigned int e = 0; e < d->images[t]->count; e++) n += 8 + d->images[t]->elems[e].dwDataLength;
        }
        unsigned char *buf = calloc(1, n), *p = buf + 11;
        memcpy(buf, "DfuSe", 5);
        buf[5] = 1;
        wr32(buf + 6, n - 16);
        buf[10] = d->count;
        for (unsigned int t = 0; t < d->count; t++) {
            IMAGE *img = d->images[t];
            unsigned char *target = p;
            memcpy(p, "Target", 6);
            p[6] = img->alternate;
            wr32(p + 7, img->name[0] != 0);
            strncpy((char *)p + 11, img->name, 255);
            wr32(p + 270, img->count);
            p += 274;
            for (unsigned int e = 0; e < img->count; e++) {
                wr32(p, img->elems[e].dwAddress);
                wr32(p + 4, img->elems[e].dwDataLength);
                memcpy(p + 8, img->elems[e].Data, img->elems[e].dwDataLength);
                p += 8 + img->elems[e].dwDataLength;
            }
            wr32(target + 266, p - target - 274);
        }
        p[0] = d->bcd; p[1] = d->bcd >> 8; p[2] = d->pid; p[3] = d->pid >> 8; p[4] = d->vid; p[5] = d->vid >> 8;
        p[6] = 0x1A; p[7] = 0x01; p[8] = 'U'; p[9] = 'F'; p[10] = 'D'; p[11] = 16;
        wr32(p + 12, dfu_crc(buf, n - 4));
        if (fwrite(buf, 1, n, d->f) != n) r = ERR(13);
        fclose(d->f);
        free(buf);
    }
    for (unsigned int t = 0; t < d->count; t++) STDFUFILES_DestroyImage(&d->images[t]);
    free(d->images);
    free(d);
    return r;
}
