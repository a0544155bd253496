/*
 * Stand-in for Windows' user32.dll and gdi32.dll on Linux, for GoonCam under Mono.
 *
 * It does the real work on X11 with only the functions that GoonCam calls: the screen's DC and
 * BitBlt copy the screen into bitmaps, RegisterHotKey grabs a global key, and the cursor calls
 * read the pointer from XFixes. Under Mono an HBITMAP or HICON is a libgdiplus GpBitmap*, so
 * the bitmaps made here are libgdiplus bitmaps.
 *
 * The launcher (gooncam beside this file) maps gdiplus and gdi32 to this library in place of
 * libgdiplus. It is linked against libgdiplus, so every GDI+ call not defined here reaches
 * libgdiplus unchanged. It defines three: libgdiplus can not save a multi-page TIFF
 * (GdipSaveAddImage and GdipSaveAdd answer NotImplemented), so a TIFF saved with
 * SaveFlag MultiFrame collects its pages here and is written with libtiff on Flush.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <X11/extensions/Xfixes.h>
#include <dirent.h>
#include <dlfcn.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <tiffio.h>
#include <unistd.h>

typedef int BOOL;
typedef int GpStatus;

/* The libgdiplus calls used here. */
typedef struct { int X, Y, Width, Height; } GpRect;
typedef struct {
    unsigned int Width, Height;
    int Stride;
    int PixelFormat;
    void *Scan0;
    uintptr_t Reserved;
    char Private[256];   /* libgdiplus writes fields of its own after the public ones */
} BitmapData;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { GUID Guid; uint32_t NumberOfValues; uint32_t Type; void *Value; } EncoderParameter;
typedef struct { uint32_t Count; EncoderParameter Parameter[1]; } EncoderParameters;

GpStatus GdiplusStartup(uintptr_t *token, const void *input, void *output);
GpStatus GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
GpStatus GdipBitmapLockBits(void *bitmap, const GpRect *rect, unsigned int flags, int format, BitmapData *data);
GpStatus GdipBitmapUnlockBits(void *bitmap, BitmapData *data);
GpStatus GdipCloneImage(void *image, void **clone);
GpStatus GdipDisposeImage(void *image);
GpStatus GdipGetImageWidth(void *image, unsigned int *width);
GpStatus GdipGetImageHeight(void *image, unsigned int *height);

#define Ok 0
#define NotImplemented 6
#define GdiplusNotInitialized 18
#define ImageLockModeRead 1
#define ImageLockModeWrite 2
#define PixelFormat32bppRGB 0x00022009
#define PixelFormat32bppARGB 0x0026200A
#define WM_HOTKEY 786
#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
#define CURSOR_SHOWING 1
#define EncoderValueMultiFrame 18
#define EncoderValueFlush 20

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Display *display;

/* Every DC, bitmap and icon handed out, so that a handle is only freed as what it is. */
enum kind { SCREEN_DC, MEMORY_DC, BITMAP, ICON };
struct object {
    enum kind kind;
    void *bitmap;        /* the GpBitmap of a BITMAP or ICON, the selected one of a MEMORY_DC */
    int xhot, yhot;      /* an ICON's hotspot */
    struct object *next;
};
static struct object *objects;

static struct object *add_object(enum kind kind, void *bitmap)
{
    struct object *o = calloc(1, sizeof *o);
    o->kind = kind;
    o->bitmap = bitmap;
    o->next = objects;
    objects = o;
    return o;
}

/* Finds a handle: a DC is its object's address, a bitmap or icon its GpBitmap. */
static struct object *find_object(void *handle, int dc)
{
    for (struct object *o = objects; o; o = o->next) {
        if (dc ? (void *)o == handle && o->kind <= MEMORY_DC : o->kind >= BITMAP && o->bitmap == handle)
            return o;
    }
    return NULL;
}

static void remove_object(struct object *gone)
{
    for (struct object **o = &objects; *o; o = &(*o)->next) {
        if (*o == gone) {
            *o = gone->next;
            free(gone);
            return;
        }
    }
}

/* Frees a handle of the given kind: a DC, or a bitmap or icon with its GpBitmap. */
static BOOL free_object(void *handle, enum kind kind)
{
    pthread_mutex_lock(&lock);
    struct object *o = find_object(handle, kind <= MEMORY_DC);
    BOOL found = o && (kind <= MEMORY_DC || o->kind == kind);
    if (found) {
        if (o->kind >= BITMAP)
            GdipDisposeImage(o->bitmap);
        remove_object(o);
    }
    pthread_mutex_unlock(&lock);
    return found;
}

static Display *get_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

static void *new_bitmap(int width, int height, int format)
{
    void *bitmap = NULL;
    if (width <= 0 || height <= 0)
        return NULL;
    if (GdipCreateBitmapFromScan0(width, height, 0, format, NULL, &bitmap) == GdiplusNotInitialized) {
        /* gdi32 works before any GDI+ call; libgdiplus does not. */
        struct { uint32_t version; void *callback; BOOL noThread, noCodecs; } input = { 1, NULL, 0, 0 };
        uintptr_t token;
        GdiplusStartup(&token, &input, NULL);
        GdipCreateBitmapFromScan0(width, height, 0, format, NULL, &bitmap);
    }
    return bitmap;
}

/* ---------------------------------------------------------------- user32: screen and DCs */

void *GetDesktopWindow(void)
{
    pthread_mutex_lock(&lock);
    Display *d = get_display();
    void *root = d ? (void *)DefaultRootWindow(d) : NULL;
    pthread_mutex_unlock(&lock);
    return root;
}

void *GetWindowDC(void *hwnd)
{
    (void)hwnd;
    pthread_mutex_lock(&lock);
    void *dc = get_display() ? add_object(SCREEN_DC, NULL) : NULL;
    pthread_mutex_unlock(&lock);
    return dc;
}

int ReleaseDC(void *hwnd, void *hdc)
{
    (void)hwnd;
    return free_object(hdc, SCREEN_DC);
}

/* ---------------------------------------------------------------- gdi32 */

void *CreateCompatibleDC(void *hdc)
{
    (void)hdc;
    pthread_mutex_lock(&lock);
    void *dc = add_object(MEMORY_DC, NULL);
    pthread_mutex_unlock(&lock);
    return dc;
}

void *CreateCompatibleBitmap(void *hdc, int width, int height)
{
    (void)hdc;
    void *bitmap = new_bitmap(width, height, PixelFormat32bppRGB);
    if (bitmap) {
        pthread_mutex_lock(&lock);
        add_object(BITMAP, bitmap);
        pthread_mutex_unlock(&lock);
    }
    return bitmap;
}

void *SelectObject(void *hdc, void *object)
{
    pthread_mutex_lock(&lock);
    struct object *dc = find_object(hdc, 1);
    void *previous = NULL;
    if (dc && dc->kind == MEMORY_DC) {
        previous = dc->bitmap;
        dc->bitmap = object;
    }
    pthread_mutex_unlock(&lock);
    return previous;
}

BOOL DeleteDC(void *hdc)
{
    return free_object(hdc, MEMORY_DC);
}

BOOL DeleteObject(void *handle)
{
    return free_object(handle, BITMAP);
}

/*
 * Copies screen pixels from a screen DC into the bitmap selected into a memory DC. The part of
 * the area that lies off the screen stays black. Any other pair of DCs is not supported.
 */
BOOL BitBlt(void *hdcDest, int x, int y, int width, int height, void *hdcSrc, int xSrc, int ySrc, unsigned int rop)
{
    (void)rop;
    BOOL result = 0;
    pthread_mutex_lock(&lock);
    struct object *src = find_object(hdcSrc, 1), *dest = find_object(hdcDest, 1);
    Display *d = get_display();
    if (!d || !src || src->kind != SCREEN_DC || !dest || !dest->bitmap)
        goto done;

    unsigned int bitmapWidth, bitmapHeight;
    GdipGetImageWidth(dest->bitmap, &bitmapWidth);
    GdipGetImageHeight(dest->bitmap, &bitmapHeight);
    int screenWidth = DisplayWidth(d, DefaultScreen(d)), screenHeight = DisplayHeight(d, DefaultScreen(d));
    /* The source area clipped to the screen, and the destination clipped to the bitmap. */
    int left = xSrc < 0 ? -xSrc : 0, top = ySrc < 0 ? -ySrc : 0;
    int right = width, bottom = height;
    if (xSrc + right > screenWidth) right = screenWidth - xSrc;
    if (ySrc + bottom > screenHeight) bottom = screenHeight - ySrc;
    if (x + right > (int)bitmapWidth) right = bitmapWidth - x;
    if (y + bottom > (int)bitmapHeight) bottom = bitmapHeight - y;
    if (x + left < 0) left = -x;
    if (y + top < 0) top = -y;
    if (right <= left || bottom <= top) {
        result = 1;
        goto done;
    }

    XImage *image = XGetImage(d, DefaultRootWindow(d), xSrc + left, ySrc + top, right - left, bottom - top, AllPlanes, ZPixmap);
    if (!image)
        goto done;
    GpRect rect = { x + left, y + top, right - left, bottom - top };
    BitmapData data;
    if (GdipBitmapLockBits(dest->bitmap, &rect, ImageLockModeWrite, PixelFormat32bppRGB, &data) == Ok) {
        int fast = image->bits_per_pixel == 32 && image->red_mask == 0xff0000 && image->green_mask == 0xff00 && image->blue_mask == 0xff;
        for (int row = 0; row < rect.Height; row++) {
            uint32_t *target = (uint32_t *)((char *)data.Scan0 + row * data.Stride);
            uint32_t *source = (uint32_t *)(image->data + row * image->bytes_per_line);
            for (int column = 0; column < rect.Width; column++) {
                unsigned long pixel = fast ? source[column] : XGetPixel(image, column, row);
                target[column] = 0xff000000 | (pixel & 0xffffff);
            }
        }
        GdipBitmapUnlockBits(dest->bitmap, &data);
        result = 1;
    }
    XDestroyImage(image);
done:
    pthread_mutex_unlock(&lock);
    return result;
}

/* ---------------------------------------------------------------- user32: the pointer */

typedef struct { int x, y; } POINT;
typedef struct { uint32_t cbSize, flags; void *hCursor; POINT ptScreenPos; } CURSORINFO;
typedef struct { BOOL fIcon; uint32_t xHotspot, yHotspot; void *hbmMask, *hbmColor; } ICONINFO;

static XFixesCursorImage *get_cursor_image(void)
{
    int eventBase, errorBase;
    Display *d = get_display();
    if (!d || !XFixesQueryExtension(d, &eventBase, &errorBase))
        return NULL;
    return XFixesGetCursorImage(d);
}

/* The pointer's position and a handle for its shape: the same shape keeps the same handle. */
BOOL GetCursorInfo(CURSORINFO *info)
{
    pthread_mutex_lock(&lock);
    XFixesCursorImage *cursor = get_cursor_image();
    if (cursor) {
        info->flags = CURSOR_SHOWING;
        info->hCursor = (void *)(uintptr_t)(cursor->cursor_serial + 1);
        info->ptScreenPos.x = cursor->x;
        info->ptScreenPos.y = cursor->y;
        XFree(cursor);
    }
    pthread_mutex_unlock(&lock);
    return cursor != NULL;
}

/* Makes an icon of the pointer's current image, with straight alpha, and keeps its hotspot. */
void *CopyIcon(void *hCursor)
{
    (void)hCursor;
    void *bitmap = NULL;
    pthread_mutex_lock(&lock);
    XFixesCursorImage *cursor = get_cursor_image();
    if (cursor && (bitmap = new_bitmap(cursor->width, cursor->height, PixelFormat32bppARGB))) {
        GpRect rect = { 0, 0, cursor->width, cursor->height };
        BitmapData data;
        GdipBitmapLockBits(bitmap, &rect, ImageLockModeWrite, PixelFormat32bppARGB, &data);
        for (int row = 0; row < rect.Height; row++) {
            uint32_t *target = (uint32_t *)((char *)data.Scan0 + row * data.Stride);
            for (int column = 0; column < rect.Width; column++) {
                /* XFixes gives premultiplied ARGB, one pixel in each unsigned long. */
                uint32_t pixel = (uint32_t)cursor->pixels[row * rect.Width + column];
                uint32_t alpha = pixel >> 24, color = 0;
                for (int shift = 0; alpha && shift < 24; shift += 8) {
                    uint32_t channel = ((pixel >> shift) & 0xff) * 255 / alpha;
                    color |= (channel > 255 ? 255 : channel) << shift;
                }
                target[column] = alpha << 24 | color;
            }
        }
        GdipBitmapUnlockBits(bitmap, &data);
        struct object *icon = add_object(ICON, bitmap);
        icon->xhot = cursor->xhot;
        icon->yhot = cursor->yhot;
    }
    if (cursor)
        XFree(cursor);
    pthread_mutex_unlock(&lock);
    return bitmap;
}

/* The hotspot, a copy of the image as the colour bitmap, and a mask of the same size. */
BOOL GetIconInfo(void *hIcon, ICONINFO *info)
{
    pthread_mutex_lock(&lock);
    struct object *icon = find_object(hIcon, 0);
    void *color = NULL, *mask = NULL;
    if (icon && icon->kind == ICON && GdipCloneImage(icon->bitmap, &color) == Ok) {
        unsigned int width, height;
        GdipGetImageWidth(icon->bitmap, &width);
        GdipGetImageHeight(icon->bitmap, &height);
        mask = new_bitmap(width, height, PixelFormat32bppRGB);
        add_object(BITMAP, color);
        if (mask)
            add_object(BITMAP, mask);
        info->fIcon = 0;
        info->xHotspot = icon->xhot;
        info->yHotspot = icon->yhot;
        info->hbmMask = mask;
        info->hbmColor = color;
    }
    pthread_mutex_unlock(&lock);
    return color != NULL;
}

BOOL DestroyIcon(void *hIcon)
{
    return free_object(hIcon, ICON);
}

/* ---------------------------------------------------------------- user32: the global hotkey */

/*
 * The hotkeys live on a display connection of their own, read by a thread of their own. A key
 * press posts WM_HOTKEY to the window that registered it, the way Mono's X11 driver posts
 * messages to itself.
 */
struct hotkey { unsigned long window; int id; KeyCode keycode; unsigned int modifiers; int vk; struct hotkey *next; };
static struct hotkey *hotkeys;
static Display *hotkeyDisplay;
static pthread_mutex_t hotkeyLock = PTHREAD_MUTEX_INITIALIZER;

/* The lock keys must not stop a hotkey, so each grab is made with and without them. */
static const unsigned int lockMasks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };

static KeySym vk_to_keysym(int vk)
{
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    switch (vk) {
    case 0x08: return XK_BackSpace;
    case 0x09: return XK_Tab;
    case 0x0D: return XK_Return;
    case 0x13: return XK_Pause;
    case 0x1B: return XK_Escape;
    case 0x20: return XK_space;
    case 0x21: return XK_Prior;
    case 0x22: return XK_Next;
    case 0x23: return XK_End;
    case 0x24: return XK_Home;
    case 0x25: return XK_Left;
    case 0x26: return XK_Up;
    case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    case 0x2C: return XK_Print;
    case 0x2D: return XK_Insert;
    case 0x2E: return XK_Delete;
    case 0x6A: return XK_KP_Multiply;
    case 0x6B: return XK_KP_Add;
    case 0x6D: return XK_KP_Subtract;
    case 0x6E: return XK_KP_Decimal;
    case 0x6F: return XK_KP_Divide;
    case 0x91: return XK_Scroll_Lock;
    }
    return NoSymbol;
}

static void post_hotkey(struct hotkey *hotkey)
{
    XEvent event;
    memset(&event, 0, sizeof event);
    event.xclient.type = ClientMessage;
    event.xclient.window = hotkey->window;
    event.xclient.message_type = XInternAtom(hotkeyDisplay, "_SWF_PostMessageAtom", False);
    event.xclient.format = 32;
    event.xclient.data.l[0] = hotkey->window;
    event.xclient.data.l[1] = WM_HOTKEY;
    event.xclient.data.l[2] = hotkey->id;
    event.xclient.data.l[3] = (hotkey->vk << 16) | ((hotkey->modifiers & Mod1Mask) ? MOD_ALT : 0)
        | ((hotkey->modifiers & ControlMask) ? MOD_CONTROL : 0) | ((hotkey->modifiers & ShiftMask) ? MOD_SHIFT : 0);
    XSendEvent(hotkeyDisplay, hotkey->window, False, NoEventMask, &event);
    XFlush(hotkeyDisplay);
}

static void *hotkey_thread(void *unused)
{
    (void)unused;
    struct pollfd fd = { ConnectionNumber(hotkeyDisplay), POLLIN, 0 };
    for (;;) {
        pthread_mutex_lock(&hotkeyLock);
        while (XPending(hotkeyDisplay)) {
            XEvent event;
            XNextEvent(hotkeyDisplay, &event);
            if (event.type != KeyPress)
                continue;
            /* The grab would keep the keys that follow, a modifier's release among them, from
               the focused window, which would then take that modifier as still held. */
            XUngrabKeyboard(hotkeyDisplay, event.xkey.time);
            XFlush(hotkeyDisplay);
            unsigned int modifiers = event.xkey.state & (ShiftMask | ControlMask | Mod1Mask);
            for (struct hotkey *h = hotkeys; h; h = h->next) {
                if (h->keycode == event.xkey.keycode && h->modifiers == modifiers)
                    post_hotkey(h);
            }
        }
        pthread_mutex_unlock(&hotkeyLock);
        poll(&fd, 1, 100);
    }
    return NULL;
}

BOOL RegisterHotKey(void *hwnd, int id, unsigned int fsModifiers, unsigned int vk)
{
    BOOL result = 0;
    pthread_mutex_lock(&hotkeyLock);
    if (!hotkeyDisplay && (hotkeyDisplay = XOpenDisplay(NULL))) {
        pthread_t thread;
        pthread_create(&thread, NULL, hotkey_thread, NULL);
        pthread_detach(thread);
    }
    KeySym keysym = vk_to_keysym(vk);
    KeyCode keycode = hotkeyDisplay && keysym != NoSymbol ? XKeysymToKeycode(hotkeyDisplay, keysym) : 0;
    if (keycode) {
        struct hotkey *h = calloc(1, sizeof *h);
        h->window = (unsigned long)(uintptr_t)hwnd;
        h->id = id;
        h->keycode = keycode;
        h->vk = vk;
        h->modifiers = ((fsModifiers & MOD_ALT) ? Mod1Mask : 0) | ((fsModifiers & MOD_CONTROL) ? ControlMask : 0)
            | ((fsModifiers & MOD_SHIFT) ? ShiftMask : 0);
        h->next = hotkeys;
        hotkeys = h;
        for (size_t i = 0; i < sizeof lockMasks / sizeof *lockMasks; i++)
            XGrabKey(hotkeyDisplay, keycode, h->modifiers | lockMasks[i], DefaultRootWindow(hotkeyDisplay), False, GrabModeAsync, GrabModeAsync);
        XFlush(hotkeyDisplay);
        result = 1;
    }
    pthread_mutex_unlock(&hotkeyLock);
    return result;
}

BOOL UnregisterHotKey(void *hwnd, int id)
{
    BOOL result = 0;
    pthread_mutex_lock(&hotkeyLock);
    for (struct hotkey **h = &hotkeys; *h; h = &(*h)->next) {
        struct hotkey *gone = *h;
        if (gone->window == (unsigned long)(uintptr_t)hwnd && gone->id == id) {
            for (size_t i = 0; i < sizeof lockMasks / sizeof *lockMasks; i++)
                XUngrabKey(hotkeyDisplay, gone->keycode, gone->modifiers | lockMasks[i], DefaultRootWindow(hotkeyDisplay));
            XFlush(hotkeyDisplay);
            *h = gone->next;
            free(gone);
            result = 1;
            break;
        }
    }
    pthread_mutex_unlock(&hotkeyLock);
    return result;
}

/* ---------------------------------------------------------------- GDI+: multi-page TIFF */

typedef int (*GetBytesDelegate)(unsigned char *, int, BOOL);
typedef int (*PutBytesDelegate)(unsigned char *, int);
typedef long long (*SeekDelegate)(int, int);
typedef int (*CloseDelegate)(void);
typedef long long (*SizeDelegate)(void);
typedef GpStatus (*SaveToDelegate)(void *, GetBytesDelegate, PutBytesDelegate, SeekDelegate, CloseDelegate,
                                   SizeDelegate, const GUID *, const EncoderParameters *);

/* The one multi-page TIFF being built: the image it was started from, its file and its pages. */
static struct {
    void *image;
    char path[4096];
    void **pages;
    int count;
} tiff;

static int save_flag(const EncoderParameters *params)
{
    for (uint32_t i = 0; params && i < params->Count; i++) {
        const EncoderParameter *p = &params->Parameter[i];
        if (p->Guid.Data1 == 0x292266fc && p->NumberOfValues > 0)
            return *(const int32_t *)p->Value;
    }
    return -1;
}

static void add_page(void *image)
{
    void *clone = NULL;
    if (GdipCloneImage(image, &clone) != Ok)
        return;
    tiff.pages = realloc(tiff.pages, (tiff.count + 1) * sizeof *tiff.pages);
    tiff.pages[tiff.count++] = clone;
}

/*
 * The file behind a stream that is known only by its delegates: after a seek to an unlikely
 * offset, it is the open regular file whose position is that offset.
 */
static int find_stream_file(SeekDelegate seek, char *path, size_t size)
{
    const long long offset = 7919;
    int found = 0;
    seek(offset, SEEK_SET);
    DIR *dir = opendir("/proc/self/fd");
    struct dirent *entry;
    while (dir && !found && (entry = readdir(dir))) {
        int fd = atoi(entry->d_name);
        struct stat st;
        char link[64];
        if (entry->d_name[0] == '.' || fstat(fd, &st) != 0 || !S_ISREG(st.st_mode) || lseek(fd, 0, SEEK_CUR) != offset)
            continue;
        snprintf(link, sizeof link, "/proc/self/fd/%d", fd);
        ssize_t length = readlink(link, path, size - 1);
        if (length > 0) {
            path[length] = 0;
            found = 1;
        }
    }
    if (dir)
        closedir(dir);
    seek(0, SEEK_SET);
    return found;
}

static void *libgdiplus(const char *name)
{
    static void *handle;
    if (!handle)
        handle = dlopen("libgdiplus.so.0", RTLD_LAZY);
    return handle ? dlsym(handle, name) : NULL;
}

GpStatus GdipSaveImageToDelegate_linux(void *image, GetBytesDelegate getBytes, PutBytesDelegate putBytes,
                                       SeekDelegate seek, CloseDelegate close, SizeDelegate size,
                                       const GUID *encoder, const EncoderParameters *params)
{
    int isTiff = encoder && encoder->Data1 == 0x557cf405 && encoder->Data2 == 0x1a04;
    if (isTiff && save_flag(params) == EncoderValueMultiFrame) {
        pthread_mutex_lock(&lock);
        for (int i = 0; i < tiff.count; i++)
            GdipDisposeImage(tiff.pages[i]);
        tiff.count = 0;
        tiff.image = NULL;
        if (find_stream_file(seek, tiff.path, sizeof tiff.path)) {
            tiff.image = image;
            add_page(image);
        }
        pthread_mutex_unlock(&lock);
        return tiff.image ? Ok : NotImplemented;
    }
    SaveToDelegate save = (SaveToDelegate)libgdiplus("GdipSaveImageToDelegate_linux");
    return save ? save(image, getBytes, putBytes, seek, close, size, encoder, params) : NotImplemented;
}

GpStatus GdipSaveAddImage(void *image, void *newImage, const EncoderParameters *params)
{
    (void)params;
    pthread_mutex_lock(&lock);
    int ours = image && image == tiff.image;
    if (ours)
        add_page(newImage);
    pthread_mutex_unlock(&lock);
    return ours ? Ok : NotImplemented;
}

/* Writes one page as 8-bit RGB rows with the LZW compression that GoonCam asks for. */
static void write_page(TIFF *file, void *page, int number)
{
    unsigned int width, height;
    GdipGetImageWidth(page, &width);
    GdipGetImageHeight(page, &height);
    GpRect rect = { 0, 0, width, height };
    BitmapData data;
    if (GdipBitmapLockBits(page, &rect, ImageLockModeRead, PixelFormat32bppARGB, &data) != Ok)
        return;
    TIFFSetField(file, TIFFTAG_IMAGEWIDTH, width);
    TIFFSetField(file, TIFFTAG_IMAGELENGTH, height);
    TIFFSetField(file, TIFFTAG_SAMPLESPERPIXEL, 3);
    TIFFSetField(file, TIFFTAG_BITSPERSAMPLE, 8);
    TIFFSetField(file, TIFFTAG_PHOTOMETRIC, PHOTOMETRIC_RGB);
    TIFFSetField(file, TIFFTAG_PLANARCONFIG, PLANARCONFIG_CONTIG);
    TIFFSetField(file, TIFFTAG_COMPRESSION, COMPRESSION_LZW);
    TIFFSetField(file, TIFFTAG_ROWSPERSTRIP, TIFFDefaultStripSize(file, 0));
    TIFFSetField(file, TIFFTAG_SUBFILETYPE, FILETYPE_PAGE);
    TIFFSetField(file, TIFFTAG_PAGENUMBER, number, tiff.count);
    unsigned char *row = malloc(width * 3);
    for (unsigned int y = 0; y < height; y++) {
        const uint32_t *source = (const uint32_t *)((char *)data.Scan0 + y * data.Stride);
        for (unsigned int x = 0; x < width; x++) {
            row[x * 3] = source[x] >> 16;
            row[x * 3 + 1] = source[x] >> 8;
            row[x * 3 + 2] = source[x];
        }
        TIFFWriteScanline(file, row, y, 0);
    }
    free(row);
    GdipBitmapUnlockBits(page, &data);
    TIFFWriteDirectory(file);
}

GpStatus GdipSaveAdd(void *image, const EncoderParameters *params)
{
    pthread_mutex_lock(&lock);
    int ours = image && image == tiff.image;
    GpStatus status = ours ? Ok : NotImplemented;
    if (ours && save_flag(params) == EncoderValueFlush) {
        TIFF *file = TIFFOpen(tiff.path, "w");
        for (int i = 0; file && i < tiff.count; i++)
            write_page(file, tiff.pages[i], i);
        if (file)
            TIFFClose(file);
        else
            status = NotImplemented;
        for (int i = 0; i < tiff.count; i++)
            GdipDisposeImage(tiff.pages[i]);
        tiff.count = 0;
        tiff.image = NULL;
    }
    pthread_mutex_unlock(&lock);
    return status;
}
