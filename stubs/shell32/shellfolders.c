/* Stand-in for the Windows shell's special-folder lookup (shell32.dll), which Mono does not
   have: the two calls by which the core's Shell32 class finds a folder's path. It knows one
   folder, the fonts folder (CSIDL_FONTS), and answers this machine's TrueType fonts folder, where
   fonts-dejavu-core installs its .ttf files. Mono maps the two entry points here through
   Mirilix.Core.Utilities.dll.config; the other shell32 calls stay unmapped. */
#include <string.h>

#define CSIDL_FONTS 20
#define S_OK 0
#define E_INVALIDARG ((int)0x80070057)

static const char FONTS_FOLDER[] = "/usr/share/fonts/truetype/dejavu";

/* The item list handed back is the folder's path itself; SHGetPathFromIDList reads it. */
int SHGetSpecialFolderLocation(void *hwndOwner, int nFolder, const char **ppidl)
{
    (void)hwndOwner;
    if (nFolder != CSIDL_FONTS)
    {
        *ppidl = NULL;
        return E_INVALIDARG;
    }
    *ppidl = FONTS_FOLDER;
    return S_OK;
}

/* Copies the folder's path (UTF-8, as Mono marshals the caller's StringBuilder) into pszPath. */
int SHGetPathFromIDList(const char *pidl, char *pszPath)
{
    if (pidl != FONTS_FOLDER)
        return 0;
    strcpy(pszPath, pidl);
    return 1;
}
