/*
 * Stand-in for the three entry points of Windows' shell32.dll that DraleRen.Forms.Shell32Browse
 * calls; this machine has no Windows shell. Built as libShell32.so beside DraleRen.Forms.dll,
 * where Mono finds it for "Shell32.dll".
 *
 * An item id list here is the folder's path, allocated with malloc so that the caller frees it
 * with Marshal.FreeCoTaskMem. Folder ids map to folders as in the Shell32 stand-in (Shell32.cs):
 * Desktop (0) and the profile (0x28) are $HOME, My Computer (0x11) is /, and the others are
 * folders under $HOME. The browse dialog is replaced by a user who accepts the folder it opens on.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define MAX_PATH 260
#define E_FAIL ((intptr_t)0x80004005L)

typedef struct {
	void *hwndOwner;
	char *pidlRoot;
	char *pszDisplayName;
	char *lpszTitle;
	unsigned int ulFlags;
	void *lpfn;
	void *lParam;
	int iImage;
} BROWSEINFO;

/* The folder of a shell folder id as a new id list, or NULL when it has none or is missing. */
static char *folder_of(int csidl)
{
	const char *home = getenv("HOME");
	const char *sub;
	struct stat st;
	char *path;

	switch (csidl) {
	case 0x00: case 0x28: sub = ""; break;
	case 0x05: sub = "/Documents"; break;
	case 0x10: sub = "/Desktop"; break;
	case 0x11: home = ""; sub = "/"; break;
	case 0x1A: sub = "/.config"; break;
	case 0x27: sub = "/Pictures"; break;
	default: return NULL;
	}
	if (home == NULL)
		return NULL;
	path = malloc(strlen(home) + strlen(sub) + 1);
	sprintf(path, "%s%s", home, sub);
	if (stat(path, &st) != 0 || !S_ISDIR(st.st_mode)) {
		free(path);
		return NULL;
	}
	return path;
}

intptr_t SHGetFolderLocation(void *hwndOwner, int nFolder, void *hToken, void *dwReserved, char **ppidl)
{
	*ppidl = folder_of(nFolder);
	return (*ppidl != NULL) ? 0 : E_FAIL;
}

char *SHBrowseForFolder(BROWSEINFO *lpbi)
{
	return (lpbi->pidlRoot != NULL) ? strdup(lpbi->pidlRoot) : folder_of(0);
}

int SHGetPathFromIDList(const char *pidl, char *pszPath)
{
	if (pidl == NULL || strlen(pidl) >= MAX_PATH)
		return 0;
	strcpy(pszPath, pidl);
	return 1;
}
