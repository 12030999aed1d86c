/* Stand-in for the one Windows API function of kernel32.dll that IISWatcher's
   DiskInfo calls, GetVolumeInformation, so the drive serial can be read under Mono.
   Drive C stands for the root file system; its serial comes from statvfs("/").
   Any other root answers 0 and writes nothing, as Windows does for a missing drive. */
#include <string.h>
#include <sys/statvfs.h>

int GetVolumeInformation(const char *root, char *volumeName, int volumeNameSize,
	unsigned int *serial, unsigned int *maxComponentLength, unsigned int *flags,
	char *fileSystemName, int fileSystemNameSize)
{
	struct statvfs st;
	if (root == NULL || strcmp(root, "C:\\") != 0 || statvfs("/", &st) != 0)
		return 0;
	if (volumeName != NULL && volumeNameSize > 0)
		volumeName[0] = '\0';
	if (serial != NULL)
		*serial = (unsigned int)(st.f_fsid ^ (st.f_fsid >> 32));
	if (maxComponentLength != NULL)
		*maxComponentLength = (unsigned int)st.f_namemax;
	if (flags != NULL)
		*flags = 0;
	if (fileSystemName != NULL && fileSystemNameSize > 0)
		fileSystemName[0] = '\0';
	return 1;
}
