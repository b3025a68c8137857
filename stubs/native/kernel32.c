/*
 * Stand-in for Windows kernel32.dll: LoadLibrary, GetProcAddress and FreeLibrary over
 * dlopen, dlsym and dlclose, for CSTransform.NativeMethods. Mono reaches it (libkernel32.so)
 * through the dllmap in ReportsDLL.dll.config; the strings arrive as UTF-8 char*.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <string.h>

void *LoadLibrary(const char *dllToLoad)
{
    return dlopen(dllToLoad, RTLD_NOW | RTLD_LOCAL);
}

/* ELF spells a symbol of a version "name@@VERSION": such a name is looked up with dlvsym */
void *GetProcAddress(void *hModule, const char *procedureName)
{
    char name[256];
    const char *at;
    void *p;

    if (!hModule || !procedureName)
        return NULL;
    p = dlsym(hModule, procedureName);
    at = strstr(procedureName, "@@");
    if (!p && at && (size_t)(at - procedureName) < sizeof(name))
    {
        memcpy(name, procedureName, at - procedureName);
        name[at - procedureName] = '\0';
        p = dlvsym(hModule, name, at + 2);
    }
    return p;
}

int FreeLibrary(void *hModule)
{
    return hModule && dlclose(hModule) == 0;
}
