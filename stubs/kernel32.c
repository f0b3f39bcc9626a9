/*
 * Stand-in for the kernel32 functions mySusieIF calls to load Susie plug-ins (libkernel32.so beside
 * ComicBrowser.exe): library loading over dlopen/dlsym/dlclose, and the LocalLock/LocalUnlock/LocalFree
 * of the memory handles a plug-in returns, which here are plain malloc'ed blocks.
 */
#include <dlfcn.h>
#include <stdlib.h>

void *LoadLibrary(const char *fileName) { return dlopen(fileName, RTLD_NOW | RTLD_LOCAL); }

void *GetProcAddress(void *module, const char *procName) { return dlsym(module, procName); }

int FreeLibrary(void *module) { return dlclose(module) == 0; }

void *LocalLock(void *memory) { return memory; }

int LocalUnlock(void *memory) { return 0; }

void *LocalFree(void *memory)
{
	free(memory);
	return NULL;
}
