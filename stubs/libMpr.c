/*
 * Stand-in for the Windows DLLs kernel32.dll (LoadLibrary, FormatMessage, LocalFree) and Mpr.dll
 * (WNetOpenEnumA, WNetEnumResourceA, WNetCloseEnum) on a machine with no Windows network
 * connections and no message tables. Built into libMpr.so and loaded with LD_PRELOAD: Mono
 * resolves Mpr.dll to this soname and kernel32.dll imports to the process's own symbols.
 *
 *   gcc -Wall -shared -fPIC -Wl,-soname,libMpr.so -o stubs/libMpr.so stubs/libMpr.c
 */
#include <stddef.h>
#include <stdint.h>

#define NO_ERROR 0
#define ERROR_NO_MORE_ITEMS 259

/* Its address is the handle handed out for a module and for an enumeration. */
static int stub_handle;

/* LoadLibrary(name): a non-null handle for any module. */
void *LoadLibrary(const char *name)
{
    return &stub_handle;
}

/* FormatMessage(flags, source, id, language, buffer, size, arguments): finds no text, returns 0
 * and leaves the buffer NULL. */
uint32_t FormatMessage(uint32_t flags, void *source, uint32_t message_id, uint32_t language_id,
                       char **buffer, uint32_t size, void *arguments)
{
    if (buffer != NULL)
        *buffer = NULL;
    return 0;
}

/* LocalFree(memory): nothing was allocated; NULL means success. */
void *LocalFree(void *memory)
{
    return NULL;
}

/* WNetOpenEnumA(scope, type, usage, resource, handle): opens an empty enumeration. */
uint32_t WNetOpenEnumA(uint32_t scope, uint32_t type, uint32_t usage, void *resource, void **handle)
{
    *handle = &stub_handle;
    return NO_ERROR;
}

/* WNetEnumResourceA(handle, count, buffer, buffer_size): the list ends at once. */
uint32_t WNetEnumResourceA(void *handle, uint32_t *count, void *buffer, uint32_t *buffer_size)
{
    return ERROR_NO_MORE_ITEMS;
}

/* WNetCloseEnum(handle) */
uint32_t WNetCloseEnum(void *handle)
{
    return NO_ERROR;
}
