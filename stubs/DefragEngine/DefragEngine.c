/*
 * DefragEngine.c - a plain stand-in for DiskDemon's native, device-level defragmentation engine.
 *
 * The real engine is not rebuilt. This stand-in reads a folder of this machine as a "volume":
 * each file and folder under it becomes a record, laid out on an invented cluster map kept in
 * memory. Analysis counts the records, defragmentation moves fragmented records on that map.
 * It moves nothing on disk; the only file it writes is the analysis report in Reports/.
 *
 * Volumes:  DISKDEMON_VOLUMES="C=/some/folder;D=/other/folder"  (unset or empty: C on ".").
 * Build:    gcc -shared -fPIC -O2 -Wall -o libDefragEngine.so DefragEngine.c
 * Contract: DiskDemonNET/src/CDefrag.cs. Every call but GetVolumeLetters takes the address
 *           of the caller's ID slot first; the handle is read from it and written back to it.
 *
 * Layout of a volume (clusters of 4096 bytes):
 *   [0, meta)            metadata: 16 clusters + 1 per 4 records (1 KiB record entries)
 *   [meta, meta+zone)    reserved zone after it: max(32, meta) clusters
 *   [meta+zone, end)     records in walk order (sorted names, folders before their contents);
 *                        a file takes max(1, ceil(size/4096)) clusters, a folder 1; after every
 *                        4th record a free gap of 1-4 clusters; every third file of 2+ clusters
 *                        is split in 2 or 3 fragments: the first in place, the others placed
 *                        later, each after one following record and a 2-cluster gap
 *   [end, total)         free: total = max(2 * end, 1024), rounded up to 64
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <limits.h>
#include <pthread.h>
#include <stdarg.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

#define EXPORT __attribute__((visibility("default")))

/* Enums of CDefrag.cs */
#define TASK_ACTIVE                    0
#define TASK_COMPLETE                  2
#define TASK_INACTIVE                  11
#define VOLUME_STATUS_UNINITIALIZED    0
#define VOLUME_STATUS_ANALYZING        1
#define VOLUME_STATUS_READY_TO_DEFRAG  2
#define VOLUME_STATUS_IN_USE           3
#define JOB_NONE                       0
#define JOB_ANALYZE                    1
#define JOB_DEFRAGMENT                 2

/* RECORD_FLAG values of CDiskView.cs */
#define RECORD_FLAG_READONLY   0x01
#define RECORD_FLAG_HIDDEN     0x02
#define RECORD_FLAG_DIRECTORY  0x10
#define RECORD_FLAG_ARCHIVE    0x20

/* Log flags of COptionsForm.cs */
#define LOG_MSG_NOTE     0x00008000U
#define LOG_MSG_WARNING  0x00010000U
#define LOG_MSG_ERROR    0x00020000U

/* Indices of FillClusterMap's aColors */
enum { KIND_FREE, KIND_SELECTED, KIND_FRAGMENTED, KIND_OPTIMIZED, KIND_METADATA, KIND_ZONE,
	KIND_FOLDER, KIND_FILE };

#define CLUSTER_SIZE   4096ULL
#define META_BASE      16ULL
#define ZONE_MIN       32ULL
#define TOTAL_MIN      1024ULL
#define JOB_STEPS      32U
#define MAX_FRAGS      3
#define MAX_VOLUMES    26

/* Owner of a cluster in the map: a record's SID (1..n), or one of these */
#define MAP_FREE       0U
#define MAP_META       0xFFFFFFFFU
#define MAP_ZONE       0xFFFFFFFEU

/* The two structs of CDefrag.cs: sequential, natural alignment */
typedef struct {
	uint64_t ullTotalClusters;
	uint64_t ullFreeClusters;
	uint32_t ulTotalFileCount;
	uint32_t ulDirectoryCount;
	uint32_t ulFragmentedFileCount;
	uint32_t ulVolumeState;
	double fTotalFramentation;
	double fPercentFreeSpace;
	double fPercentComplete;
} VOLUME_STATISTICS;

typedef struct {
	uint32_t ulSID;
	uint32_t ulAttributes;
	uint32_t ulFragCount;
	uint32_t ulModTime;
	uint64_t ullSizeBytes;
	uint64_t ullStartLcn;
	uint64_t ullStartVcn;
	uint64_t ullLcnCountRec;
	uint64_t ullVcnCountRec;
	uint64_t ullVcn0Offset;
	char swName[260];
} RECORD_STATS;

_Static_assert(offsetof(VOLUME_STATISTICS, ulVolumeState) == 28 &&
	offsetof(VOLUME_STATISTICS, fTotalFramentation) == 32 && sizeof(VOLUME_STATISTICS) == 56,
	"VOLUME_STATISTICS layout");
_Static_assert(offsetof(RECORD_STATS, ullSizeBytes) == 16 && offsetof(RECORD_STATS, ullVcn0Offset) == 56 &&
	offsetof(RECORD_STATS, swName) == 64 && sizeof(RECORD_STATS) == 328, "RECORD_STATS layout");

typedef struct {
	uint64_t ullLcn;
	uint64_t ullCount;
} EXTENT;

typedef struct {
	uint32_t ulSID;
	uint32_t ulAttributes;
	uint32_t ulModTime;
	uint32_t ulFragCount;
	uint64_t ullSizeBytes;
	uint64_t ullClusters;
	int bOptimized;              /* moved into one run by defragmentation */
	char *pszPath;               /* full path (owned) */
	const char *pszName;         /* last component, inside pszPath */
	EXTENT aFrags[MAX_FRAGS];    /* in VCN order */
} RECORD;

typedef struct {
	uint64_t ullFree;
	uint32_t ulFiles;
	uint32_t ulFolders;
	uint32_t ulFragmented;
} COUNTS;

typedef struct VOLUME {
	struct VOLUME *pNext;
	pthread_mutex_t mtx;
	char cLetter;
	char szFolder[PATH_MAX];
	char szLabel[256];
	RECORD *pRecords;
	uint32_t ulRecords, ulCapacity;
	uint32_t *pulMap;            /* owner of each cluster */
	uint64_t ullTotal, ullMeta, ullZone;
	uint32_t ulSelected;         /* SID of the selected record, 0 none */
	uint32_t ulLogFlags;
	uint32_t ulState, ulTaskState, ulJob, ulStep;
	double fPercent;
	COUNTS oJob, oStats;         /* running analysis, last completed statistics */
	int bStatsValid;
	uint32_t *pulWork, ulWork, ulMoved;   /* defragmentation: records to move */
} VOLUME;

/* Open volumes: a handle is valid only while it is in this list */
static VOLUME *g_pVolumes = NULL;
static pthread_mutex_t g_mtxVolumes = PTHREAD_MUTEX_INITIALIZER;

/*
 * Prints one job message when the volume's log flags let its kind through.
 */
static void Log(VOLUME *pVol, uint32_t ulFlag, const char *pszFormat, ...)
{
	va_list args;

	if (!(pVol->ulLogFlags & ulFlag))
		return;
	flockfile(stdout);
	printf("%s%c: ", ulFlag == LOG_MSG_ERROR ? "[ERROR] " : ulFlag == LOG_MSG_WARNING ? "[WARNING] " : "[NOTE] ",
		pVol->cLetter);
	va_start(args, pszFormat);
	vprintf(pszFormat, args);
	va_end(args);
	putchar('\n');
	fflush(stdout);
	funlockfile(stdout);
}

/*
 * Copies a string into a buffer of nSize bytes, cut at a UTF-8 character boundary.
 */
static void CopyString(char *pszOut, size_t nSize, const char *pszIn)
{
	size_t n = strlen(pszIn);

	if (nSize == 0)
		return;
	if (n >= nSize)
		for (n = nSize - 1; n > 0 && ((unsigned char)pszIn[n] & 0xC0) == 0x80; n--)
			;
	memcpy(pszOut, pszIn, n);
	pszOut[n] = '\0';
}

/*
 * Reads DISKDEMON_VOLUMES into letters and folders (pointing into *ppszBuffer, to be freed).
 * Returns the count of volumes.
 */
static int ReadVolumeSettings(char *acLetters, char **apszFolders, char **ppszBuffer)
{
	const char *pszSetting = getenv("DISKDEMON_VOLUMES");
	char *pszSave = NULL, *pszItem;
	int nCount = 0, i;

	*ppszBuffer = NULL;
	if (pszSetting == NULL || *pszSetting == '\0') {
		acLetters[0] = 'C';
		apszFolders[0] = ".";
		return 1;
	}
	if ((*ppszBuffer = strdup(pszSetting)) == NULL)
		return 0;
	for (pszItem = strtok_r(*ppszBuffer, ";", &pszSave); pszItem && nCount < MAX_VOLUMES;
			pszItem = strtok_r(NULL, ";", &pszSave)) {
		char cLetter, *pszFolder, *pszEnd;

		while (isspace((unsigned char)*pszItem))
			pszItem++;
		cLetter = (char)toupper((unsigned char)*pszItem++);
		if (*pszItem == ':')
			pszItem++;
		while (isspace((unsigned char)*pszItem))
			pszItem++;
		if (cLetter < 'A' || cLetter > 'Z' || *pszItem != '=')
			continue;
		for (pszFolder = pszItem + 1; isspace((unsigned char)*pszFolder); pszFolder++)
			;
		for (pszEnd = pszFolder + strlen(pszFolder); pszEnd > pszFolder && isspace((unsigned char)pszEnd[-1]); )
			*--pszEnd = '\0';
		for (i = 0; i < nCount && acLetters[i] != cLetter; i++)
			;
		if (*pszFolder == '\0' || i < nCount)
			continue;
		acLetters[nCount] = cLetter;
		apszFolders[nCount++] = pszFolder;
	}
	return nCount;
}

/*
 * Looks the caller's handle up among the open volumes and locks that volume. The handle is
 * written back to the caller's slot. NULL when the handle is not an open volume.
 */
static VOLUME *LockVolume(void **ppID)
{
	VOLUME *pVol;
	void *pHandle;

	if (ppID == NULL)
		return NULL;
	pHandle = *ppID;
	pthread_mutex_lock(&g_mtxVolumes);
	for (pVol = g_pVolumes; pVol != NULL && (void *)pVol != pHandle; pVol = pVol->pNext)
		;
	if (pVol != NULL)
		pthread_mutex_lock(&pVol->mtx);
	pthread_mutex_unlock(&g_mtxVolumes);
	*ppID = pHandle;
	return pVol;
}

static void FreeVolume(VOLUME *pVol)
{
	uint32_t i;

	for (i = 0; i < pVol->ulRecords; i++)
		free(pVol->pRecords[i].pszPath);
	free(pVol->pRecords);
	free(pVol->pulMap);
	free(pVol->pulWork);
	free(pVol);
}

/*
 * Adds a record for the path (taken over) with its lstat figures. Returns 0 or -1.
 */
static int AddRecord(VOLUME *pVol, char *pszPath, const struct stat *pSt)
{
	RECORD *pRec;
	const char *pszSlash;

	if (pVol->ulRecords == pVol->ulCapacity) {
		uint32_t ulNew = pVol->ulCapacity ? pVol->ulCapacity * 2 : 256;
		RECORD *pNew = realloc(pVol->pRecords, ulNew * sizeof(RECORD));

		if (pNew == NULL || pVol->ulRecords >= MAP_ZONE - 1)
			return -1;
		pVol->pRecords = pNew;
		pVol->ulCapacity = ulNew;
	}
	pRec = &pVol->pRecords[pVol->ulRecords++];
	memset(pRec, 0, sizeof(*pRec));
	pRec->ulSID = pVol->ulRecords;
	pRec->pszPath = pszPath;
	pszSlash = strrchr(pszPath, '/');
	pRec->pszName = pszSlash ? pszSlash + 1 : pszPath;
	pRec->ullSizeBytes = S_ISDIR(pSt->st_mode) ? 0 : (uint64_t)pSt->st_size;
	pRec->ulModTime = pSt->st_mtime < 0 ? 0 : pSt->st_mtime > (time_t)UINT32_MAX ? UINT32_MAX : (uint32_t)pSt->st_mtime;
	pRec->ulAttributes = S_ISDIR(pSt->st_mode) ? RECORD_FLAG_DIRECTORY : RECORD_FLAG_ARCHIVE;
	if (!(pSt->st_mode & S_IWUSR))
		pRec->ulAttributes |= RECORD_FLAG_READONLY;
	if (pRec->pszName[0] == '.')
		pRec->ulAttributes |= RECORD_FLAG_HIDDEN;
	return 0;
}

static int SkipDots(const struct dirent *pEntry)
{
	return strcmp(pEntry->d_name, ".") != 0 && strcmp(pEntry->d_name, "..") != 0;
}

static int CompareNames(const struct dirent **ppA, const struct dirent **ppB)
{
	return strcmp((*ppA)->d_name, (*ppB)->d_name);
}

/*
 * Walks a folder in name order: each regular file and folder becomes a record, folders are
 * followed (not into other file systems); symbolic links and special files are skipped.
 */
static void WalkFolder(VOLUME *pVol, const char *pszFolder, dev_t dev)
{
	struct dirent **ppList;
	size_t nFolder = strlen(pszFolder);
	int nEntries, i;

	if ((nEntries = scandir(pszFolder, &ppList, SkipDots, CompareNames)) < 0) {
		Log(pVol, LOG_MSG_ERROR, "cannot read folder %s: %s", pszFolder, strerror(errno));
		return;
	}
	for (i = 0; i < nEntries; i++) {
		size_t nPath = nFolder + strlen(ppList[i]->d_name) + 2;
		char *pszPath = malloc(nPath);
		struct stat st;

		if (pszPath != NULL) {
			snprintf(pszPath, nPath, "%s%s%s", pszFolder,
				nFolder && pszFolder[nFolder - 1] == '/' ? "" : "/", ppList[i]->d_name);
			if (lstat(pszPath, &st) != 0 || !(S_ISREG(st.st_mode) || S_ISDIR(st.st_mode)) ||
					AddRecord(pVol, pszPath, &st) != 0)
				free(pszPath);
			else if (S_ISDIR(st.st_mode) && st.st_dev == dev)
				WalkFolder(pVol, pszPath, dev);
		}
		free(ppList[i]);
	}
	free(ppList);
}

/*
 * Places the oldest pending fragment (a queue entry is record index * MAX_FRAGS + fragment)
 * at the cursor, after a 2-cluster gap.
 */
static void PlacePending(VOLUME *pVol, const uint32_t *pulQueue, uint32_t *pulHead, uint64_t *pullCursor)
{
	EXTENT *pFrag = &pVol->pRecords[pulQueue[*pulHead] / MAX_FRAGS].aFrags[pulQueue[*pulHead] % MAX_FRAGS];

	(*pulHead)++;
	*pullCursor += 2;
	pFrag->ullLcn = *pullCursor;
	*pullCursor += pFrag->ullCount;
}

/*
 * Lays the records out on the cluster map (see the comment at the top). Returns 0 or -1.
 */
static int LayOut(VOLUME *pVol)
{
	uint32_t n = pVol->ulRecords, i, j, ulHead = 0, ulTail = 0, ulEligible = 0;
	uint32_t *pulQueue = malloc((2 * (size_t)n + 1) * sizeof(uint32_t));   /* pending fragments */
	uint64_t ullCursor, c;

	if (pulQueue == NULL)
		return -1;
	pVol->ullMeta = META_BASE + (n + 3) / 4;
	pVol->ullZone = pVol->ullMeta > ZONE_MIN ? pVol->ullMeta : ZONE_MIN;
	ullCursor = pVol->ullMeta + pVol->ullZone;
	for (i = 0; i < n; i++) {
		RECORD *pRec = &pVol->pRecords[i];
		uint32_t ulFrags = 1;

		pRec->ullClusters = (pRec->ulAttributes & RECORD_FLAG_DIRECTORY) ? 1 :
			(pRec->ullSizeBytes + CLUSTER_SIZE - 1) / CLUSTER_SIZE;
		if (pRec->ullClusters == 0)
			pRec->ullClusters = 1;
		if (!(pRec->ulAttributes & RECORD_FLAG_DIRECTORY) && pRec->ullClusters >= 2) {
			/* every third file of 2+ clusters: 2 fragments, or 3 every other time */
			if (ulEligible % 3 == 2)
				ulFrags = (pRec->ullClusters >= 3 && (ulEligible / 3) % 2 == 1) ? 3 : 2;
			ulEligible++;
		}
		pRec->ulFragCount = ulFrags;
		for (j = 0; j < ulFrags; j++)
			pRec->aFrags[j].ullCount = pRec->ullClusters / ulFrags;
		pRec->aFrags[ulFrags - 1].ullCount += pRec->ullClusters % ulFrags;
		pRec->aFrags[0].ullLcn = ullCursor;
		ullCursor += pRec->aFrags[0].ullCount;
		if (ulHead < ulTail)
			PlacePending(pVol, pulQueue, &ulHead, &ullCursor);
		for (j = 1; j < ulFrags; j++)
			pulQueue[ulTail++] = i * MAX_FRAGS + j;
		if (pRec->ulSID % 4 == 0)
			ullCursor += 1 + (pRec->ulSID / 4) % 4;
	}
	while (ulHead < ulTail)
		PlacePending(pVol, pulQueue, &ulHead, &ullCursor);
	free(pulQueue);

	pVol->ullTotal = ullCursor * 2 > TOTAL_MIN ? ullCursor * 2 : TOTAL_MIN;
	pVol->ullTotal = (pVol->ullTotal + 63) & ~63ULL;
	if ((pVol->pulMap = calloc(pVol->ullTotal, sizeof(uint32_t))) == NULL)
		return -1;
	for (c = 0; c < pVol->ullMeta; c++)
		pVol->pulMap[c] = MAP_META;
	for (; c < pVol->ullMeta + pVol->ullZone; c++)
		pVol->pulMap[c] = MAP_ZONE;
	for (i = 0; i < n; i++)
		for (j = 0; j < pVol->pRecords[i].ulFragCount; j++)
			for (c = 0; c < pVol->pRecords[i].aFrags[j].ullCount; c++)
				pVol->pulMap[pVol->pRecords[i].aFrags[j].ullLcn + c] = pVol->pRecords[i].ulSID;
	return 0;
}

/*
 * Counts records [first, last) and free clusters [first, last) of the map into pCounts.
 */
static void CountSlice(VOLUME *pVol, COUNTS *pCounts, uint32_t ulFirst, uint32_t ulLast,
	uint64_t ullFirst, uint64_t ullLast)
{
	for (; ulFirst < ulLast; ulFirst++) {
		const RECORD *pRec = &pVol->pRecords[ulFirst];

		if (pRec->ulAttributes & RECORD_FLAG_DIRECTORY) {
			pCounts->ulFolders++;
		} else {
			pCounts->ulFiles++;
			if (pRec->ulFragCount > 1)
				pCounts->ulFragmented++;
		}
	}
	for (; ullFirst < ullLast; ullFirst++)
		if (pVol->pulMap[ullFirst] == MAP_FREE)
			pCounts->ullFree++;
}

static void CountAll(VOLUME *pVol)
{
	memset(&pVol->oStats, 0, sizeof(COUNTS));
	CountSlice(pVol, &pVol->oStats, 0, pVol->ulRecords, 0, pVol->ullTotal);
	pVol->bStatsValid = 1;
}

/*
 * Writes a fraction 0..1 as a percent with two decimals (locale free).
 */
static void FormatPercent(char *pszOut, size_t nSize, uint64_t ullPart, uint64_t ullWhole)
{
	uint64_t ullHundredths = ullWhole ? (ullPart * 10000 + ullWhole / 2) / ullWhole : 0;

	snprintf(pszOut, nSize, "%llu.%02llu", (unsigned long long)(ullHundredths / 100),
		(unsigned long long)(ullHundredths % 100));
}

static void WriteEscaped(FILE *pFile, const char *psz)
{
	for (; *psz; psz++) {
		switch (*psz) {
		case '&': fputs("&amp;", pFile); break;
		case '<': fputs("&lt;", pFile); break;
		case '>': fputs("&gt;", pFile); break;
		case '"': fputs("&quot;", pFile); break;
		default: fputc(*psz, pFile); break;
		}
	}
}

/*
 * Writes Reports/<MM-dd-yyyy HH-mm-ss> <letter>.xml with the statistics of the analysis.
 */
static void WriteReport(VOLUME *pVol)
{
	const COUNTS *pC = &pVol->oStats;
	char szStamp[32], szDate[32], szPath[64], szFrag[24], szFree[24];
	time_t tNow = time(NULL);
	struct tm tmNow;
	FILE *pFile;

	localtime_r(&tNow, &tmNow);
	strftime(szStamp, sizeof(szStamp), "%m-%d-%Y %H-%M-%S", &tmNow);
	strftime(szDate, sizeof(szDate), "%m/%d/%Y %H:%M:%S", &tmNow);
	snprintf(szPath, sizeof(szPath), "Reports/%s %c.xml", szStamp, pVol->cLetter);
	if (mkdir("Reports", 0755) != 0 && errno != EEXIST) {
		Log(pVol, LOG_MSG_ERROR, "cannot write report %s: %s", szPath, strerror(errno));
		return;
	}
	if ((pFile = fopen(szPath, "w")) == NULL) {
		Log(pVol, LOG_MSG_ERROR, "cannot write report %s: %s", szPath, strerror(errno));
		return;
	}
	FormatPercent(szFrag, sizeof(szFrag), pC->ulFragmented, pC->ulFiles);
	FormatPercent(szFree, sizeof(szFree), pC->ullFree, pVol->ullTotal);
	fprintf(pFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report Volume=\"%c\" Label=\"", pVol->cLetter);
	WriteEscaped(pFile, pVol->szLabel);
	fputs("\" Folder=\"", pFile);
	WriteEscaped(pFile, pVol->szFolder);
	fprintf(pFile, "\" Date=\"%s\">\n"
		"\t<ClusterSize>%llu</ClusterSize>\n\t<TotalClusters>%llu</TotalClusters>\n"
		"\t<FreeClusters>%llu</FreeClusters>\n\t<FreeSpacePercent>%s</FreeSpacePercent>\n"
		"\t<Files>%u</Files>\n\t<Folders>%u</Folders>\n\t<FragmentedFiles>%u</FragmentedFiles>\n"
		"\t<FragmentationPercent>%s</FragmentationPercent>\n</Report>\n",
		szDate, CLUSTER_SIZE, (unsigned long long)pVol->ullTotal, (unsigned long long)pC->ullFree, szFree,
		pC->ulFiles, pC->ulFolders, pC->ulFragmented, szFrag);
	if (fclose(pFile) != 0)
		Log(pVol, LOG_MSG_ERROR, "cannot write report %s: %s", szPath, strerror(errno));
	else
		Log(pVol, LOG_MSG_NOTE, "report written to %s", szPath);
}

/*
 * First cluster past the extent owning cluster ullLcn (to skip over used runs quickly).
 */
static uint64_t ExtentEnd(const VOLUME *pVol, uint64_t ullLcn)
{
	uint32_t ulOwner = pVol->pulMap[ullLcn], j;

	if (ulOwner != MAP_FREE && ulOwner < MAP_ZONE) {
		const RECORD *pRec = &pVol->pRecords[ulOwner - 1];

		for (j = 0; j < pRec->ulFragCount; j++)
			if (ullLcn >= pRec->aFrags[j].ullLcn && ullLcn < pRec->aFrags[j].ullLcn + pRec->aFrags[j].ullCount)
				return pRec->aFrags[j].ullLcn + pRec->aFrags[j].ullCount;
	}
	return ullLcn + 1;
}

/*
 * Defragments one record: moves its clusters into the first free run big enough.
 */
static void MoveRecord(VOLUME *pVol, RECORD *pRec)
{
	uint64_t ullLcn = pVol->ullMeta + pVol->ullZone, ullStart = 0, ullRun = 0, c;
	uint32_t j;

	while (ullLcn < pVol->ullTotal && ullRun < pRec->ullClusters) {
		if (pVol->pulMap[ullLcn] == MAP_FREE) {
			if (ullRun++ == 0)
				ullStart = ullLcn;
			ullLcn++;
		} else {
			ullRun = 0;
			ullLcn = ExtentEnd(pVol, ullLcn);
		}
	}
	if (ullRun < pRec->ullClusters) {
		Log(pVol, LOG_MSG_WARNING, "no free run of %llu clusters for %s: left in %u fragments",
			(unsigned long long)pRec->ullClusters, pRec->pszPath, pRec->ulFragCount);
		return;
	}
	for (j = 0; j < pRec->ulFragCount; j++)
		for (c = 0; c < pRec->aFrags[j].ullCount; c++)
			pVol->pulMap[pRec->aFrags[j].ullLcn + c] = MAP_FREE;
	for (c = 0; c < pRec->ullClusters; c++)
		pVol->pulMap[ullStart + c] = pRec->ulSID;
	memset(pRec->aFrags, 0, sizeof(pRec->aFrags));
	pRec->aFrags[0].ullLcn = ullStart;
	pRec->aFrags[0].ullCount = pRec->ullClusters;
	pRec->ulFragCount = 1;
	pRec->bOptimized = 1;
	pVol->ulMoved++;
}

/*
 * Fills a RECORD_STATS with a record and one of its fragments.
 */
static void FillRecordStats(RECORD_STATS *pStats, const RECORD *pRec, uint32_t ulFrag)
{
	uint32_t j;

	pStats->ulSID = pRec->ulSID;
	pStats->ulAttributes = pRec->ulAttributes;
	pStats->ulFragCount = pRec->ulFragCount;
	pStats->ulModTime = pRec->ulModTime;
	pStats->ullSizeBytes = pRec->ullSizeBytes;
	pStats->ullStartLcn = pRec->aFrags[ulFrag].ullLcn;
	for (pStats->ullStartVcn = 0, j = 0; j < ulFrag; j++)
		pStats->ullStartVcn += pRec->aFrags[j].ullCount;
	pStats->ullLcnCountRec = pRec->ullClusters;
	pStats->ullVcnCountRec = pRec->ullClusters;
	pStats->ullVcn0Offset = pRec->aFrags[0].ullLcn;
	CopyString(pStats->swName, sizeof(pStats->swName), pRec->pszName);
}

/* ---------------------------------------------------------------- exported calls */

EXPORT int GetVolumeLetters(char *pszLetters, int nSize)
{
	char acLetters[MAX_VOLUMES], *apszFolders[MAX_VOLUMES], *pszBuffer;
	int nCount = ReadVolumeSettings(acLetters, apszFolders, &pszBuffer), i;

	free(pszBuffer);
	if (pszLetters == NULL || nSize <= 0)
		return 0;
	for (i = 0; i < nCount && i < nSize - 1; i++)
		pszLetters[i] = acLetters[i];
	pszLetters[i] = '\0';
	return i;
}

EXPORT int OpenVolume(void **ppID, const char *pszVolume, char *pszLabel, int nSize)
{
	char acLetters[MAX_VOLUMES], *apszFolders[MAX_VOLUMES], *pszBuffer, cLetter, *pszLast;
	int nCount, i;
	struct stat st;
	VOLUME *pVol;

	if (ppID == NULL)
		return 1;
	*ppID = NULL;
	if (pszLabel != NULL && nSize > 0)
		pszLabel[0] = '\0';
	cLetter = pszVolume ? (char)toupper((unsigned char)pszVolume[0]) : '\0';
	nCount = ReadVolumeSettings(acLetters, apszFolders, &pszBuffer);
	for (i = 0; i < nCount && acLetters[i] != cLetter; i++)
		;
	if (i == nCount || (pVol = calloc(1, sizeof(VOLUME))) == NULL) {
		free(pszBuffer);
		return 2;
	}
	pVol->cLetter = cLetter;
	pVol->ulLogFlags = LOG_MSG_NOTE | LOG_MSG_WARNING | LOG_MSG_ERROR;
	if (realpath(apszFolders[i], pVol->szFolder) == NULL)
		CopyString(pVol->szFolder, sizeof(pVol->szFolder), apszFolders[i]);
	free(pszBuffer);
	if ((i = stat(pVol->szFolder, &st)) != 0 || !S_ISDIR(st.st_mode)) {
		Log(pVol, LOG_MSG_ERROR, "cannot read folder %s: %s", pVol->szFolder,
			i != 0 ? strerror(errno) : "not a folder");
		free(pVol);
		return 3;
	}
	WalkFolder(pVol, pVol->szFolder, st.st_dev);
	if (LayOut(pVol) != 0) {
		Log(pVol, LOG_MSG_ERROR, "out of memory laying out %s", pVol->szFolder);
		FreeVolume(pVol);
		return 4;
	}

	/* Label: the folder's last path component */
	for (pszLast = pVol->szFolder + strlen(pVol->szFolder); pszLast > pVol->szFolder + 1 && pszLast[-1] == '/'; )
		*--pszLast = '\0';
	pszLast = strrchr(pVol->szFolder, '/');
	CopyString(pVol->szLabel, sizeof(pVol->szLabel), pszLast && pszLast[1] ? pszLast + 1 : pVol->szFolder);
	if (pszLabel != NULL && nSize > 0)
		CopyString(pszLabel, (size_t)nSize, pVol->szLabel);

	pVol->ulState = VOLUME_STATUS_UNINITIALIZED;
	pVol->ulTaskState = TASK_INACTIVE;
	Log(pVol, LOG_MSG_NOTE, "opened %s: %u records on %llu clusters", pVol->szFolder, pVol->ulRecords,
		(unsigned long long)pVol->ullTotal);
	pthread_mutex_init(&pVol->mtx, NULL);
	pthread_mutex_lock(&g_mtxVolumes);
	pVol->pNext = g_pVolumes;
	g_pVolumes = pVol;
	pthread_mutex_unlock(&g_mtxVolumes);
	*ppID = pVol;
	return 0;
}

EXPORT int CloseVolume(void **ppID)
{
	VOLUME **ppLink, *pVol = NULL;
	void *pHandle;

	if (ppID == NULL)
		return 1;
	pHandle = *ppID;
	pthread_mutex_lock(&g_mtxVolumes);
	for (ppLink = &g_pVolumes; *ppLink != NULL; ppLink = &(*ppLink)->pNext) {
		if ((void *)*ppLink == pHandle) {
			pVol = *ppLink;
			*ppLink = pVol->pNext;
			pthread_mutex_lock(&pVol->mtx);   /* waits for a call in progress */
			break;
		}
	}
	pthread_mutex_unlock(&g_mtxVolumes);
	*ppID = pHandle;
	if (pVol == NULL)
		return 1;
	pthread_mutex_unlock(&pVol->mtx);
	pthread_mutex_destroy(&pVol->mtx);
	FreeVolume(pVol);
	return 0;
}

EXPORT int StartJob(void **ppID, uint32_t ulJobType)
{
	VOLUME *pVol = LockVolume(ppID);
	uint32_t i;
	int nResult = 0;

	if (pVol == NULL)
		return 1;
	if (pVol->ulJob != JOB_NONE) {
		nResult = 2;
	} else if (ulJobType == JOB_ANALYZE) {
		memset(&pVol->oJob, 0, sizeof(COUNTS));
		pVol->ulState = VOLUME_STATUS_ANALYZING;
		Log(pVol, LOG_MSG_NOTE, "analysis started");
	} else if (ulJobType == JOB_DEFRAGMENT) {
		free(pVol->pulWork);
		pVol->ulWork = pVol->ulMoved = 0;
		if ((pVol->pulWork = malloc(((size_t)pVol->ulRecords + 1) * sizeof(uint32_t))) == NULL) {
			nResult = 4;
		} else {
			for (i = 0; i < pVol->ulRecords; i++)
				if (pVol->pRecords[i].ulFragCount > 1)
					pVol->pulWork[pVol->ulWork++] = i;
			pVol->ulState = VOLUME_STATUS_IN_USE;
			Log(pVol, LOG_MSG_NOTE, "defragmentation started: %u fragmented records", pVol->ulWork);
		}
	} else {
		nResult = 3;
	}
	if (nResult == 0) {
		pVol->ulJob = ulJobType;
		pVol->ulStep = 0;
		pVol->fPercent = 0;
		pVol->ulTaskState = TASK_ACTIVE;
	}
	pthread_mutex_unlock(&pVol->mtx);
	return nResult;
}

EXPORT uint32_t RunJobStep(void **ppID)
{
	VOLUME *pVol = LockVolume(ppID);
	uint32_t ulState, s, i;

	if (pVol == NULL)
		return TASK_INACTIVE;
	if (pVol->ulJob != JOB_NONE) {
		s = pVol->ulStep;
		if (pVol->ulJob == JOB_ANALYZE) {
			CountSlice(pVol, &pVol->oJob,
				(uint32_t)((uint64_t)pVol->ulRecords * s / JOB_STEPS),
				(uint32_t)((uint64_t)pVol->ulRecords * (s + 1) / JOB_STEPS),
				pVol->ullTotal / JOB_STEPS * s, s + 1 == JOB_STEPS ? pVol->ullTotal : pVol->ullTotal / JOB_STEPS * (s + 1));
		} else {
			for (i = (uint32_t)((uint64_t)pVol->ulWork * s / JOB_STEPS);
					i < (uint32_t)((uint64_t)pVol->ulWork * (s + 1) / JOB_STEPS); i++)
				MoveRecord(pVol, &pVol->pRecords[pVol->pulWork[i]]);
		}
		pVol->ulStep = ++s;
		pVol->fPercent = 100.0 * s / JOB_STEPS;
		if (s == JOB_STEPS) {
			if (pVol->ulJob == JOB_ANALYZE) {
				pVol->oStats = pVol->oJob;
				pVol->bStatsValid = 1;
				Log(pVol, LOG_MSG_NOTE, "analysis complete: %u files, %u folders, %u fragmented",
					pVol->oStats.ulFiles, pVol->oStats.ulFolders, pVol->oStats.ulFragmented);
				WriteReport(pVol);
			} else {
				CountAll(pVol);
				Log(pVol, LOG_MSG_NOTE, "defragmentation complete: %u records moved, %u fragmented",
					pVol->ulMoved, pVol->oStats.ulFragmented);
			}
			pVol->ulJob = JOB_NONE;
			pVol->ulState = VOLUME_STATUS_READY_TO_DEFRAG;
			pVol->ulTaskState = TASK_COMPLETE;
		}
	}
	ulState = pVol->ulTaskState;
	pthread_mutex_unlock(&pVol->mtx);
	return ulState;
}

EXPORT int StopJob(void **ppID)
{
	VOLUME *pVol = LockVolume(ppID);

	if (pVol == NULL)
		return 1;
	if (pVol->ulJob == JOB_ANALYZE) {
		pVol->ulState = VOLUME_STATUS_UNINITIALIZED;
		pVol->bStatsValid = 0;
		Log(pVol, LOG_MSG_NOTE, "analysis stopped");
	} else if (pVol->ulJob == JOB_DEFRAGMENT) {
		CountAll(pVol);
		pVol->ulState = VOLUME_STATUS_READY_TO_DEFRAG;
		Log(pVol, LOG_MSG_NOTE, "defragmentation stopped: %u records moved", pVol->ulMoved);
	}
	if (pVol->ulJob != JOB_NONE)
		pVol->ulTaskState = TASK_INACTIVE;
	pVol->ulJob = JOB_NONE;
	pthread_mutex_unlock(&pVol->mtx);
	return 0;
}

EXPORT int GetVolumeStatistics(void **ppID, VOLUME_STATISTICS *pStats)
{
	VOLUME *pVol = LockVolume(ppID);

	if (pStats != NULL)
		memset(pStats, 0, sizeof(*pStats));
	if (pVol == NULL)
		return 1;
	if (pStats != NULL) {
		pStats->ullTotalClusters = pVol->ullTotal;
		pStats->ulVolumeState = pVol->ulState;
		pStats->fPercentComplete = pVol->fPercent;
		if (pVol->bStatsValid) {
			pStats->ullFreeClusters = pVol->oStats.ullFree;
			pStats->ulTotalFileCount = pVol->oStats.ulFiles;
			pStats->ulDirectoryCount = pVol->oStats.ulFolders;
			pStats->ulFragmentedFileCount = pVol->oStats.ulFragmented;
			pStats->fTotalFramentation = pVol->oStats.ulFiles ?
				(double)pVol->oStats.ulFragmented / pVol->oStats.ulFiles : 0.0;
			pStats->fPercentFreeSpace = (double)pVol->oStats.ullFree / pVol->ullTotal;
		}
	}
	pthread_mutex_unlock(&pVol->mtx);
	return 0;
}

EXPORT int FindRecordByLcnRange(void **ppID, uint64_t ullLcn, RECORD_STATS *pStats)
{
	VOLUME *pVol = LockVolume(ppID);
	uint32_t ulOwner, j;
	int nResult = 2;

	if (pStats != NULL)
		memset(pStats, 0, sizeof(*pStats));
	if (pVol == NULL)
		return 1;
	pVol->ulSelected = 0;
	ulOwner = ullLcn < pVol->ullTotal ? pVol->pulMap[ullLcn] : MAP_FREE;
	if (ulOwner != MAP_FREE && ulOwner < MAP_ZONE) {
		const RECORD *pRec = &pVol->pRecords[ulOwner - 1];

		for (j = 0; j < pRec->ulFragCount; j++) {
			if (ullLcn >= pRec->aFrags[j].ullLcn && ullLcn < pRec->aFrags[j].ullLcn + pRec->aFrags[j].ullCount) {
				if (pStats != NULL)
					FillRecordStats(pStats, pRec, j);
				pVol->ulSelected = pRec->ulSID;
				nResult = 0;
				break;
			}
		}
	}
	pthread_mutex_unlock(&pVol->mtx);
	return nResult;
}

EXPORT int FindRecordByName(void **ppID, const char *pszName, RECORD_STATS *pStats)
{
	VOLUME *pVol = LockVolume(ppID);
	uint32_t i = 0;
	int nPass;

	if (pStats != NULL)
		memset(pStats, 0, sizeof(*pStats));
	if (pVol == NULL)
		return 1;
	pVol->ulSelected = 0;
	for (nPass = 0; pszName != NULL && *pszName && nPass < 2 && pVol->ulSelected == 0; nPass++) {
		for (i = 0; i < pVol->ulRecords; i++) {
			if ((nPass == 0 ? strcmp : strcasecmp)(pVol->pRecords[i].pszName, pszName) == 0) {
				pVol->ulSelected = pVol->pRecords[i].ulSID;
				if (pStats != NULL)
					FillRecordStats(pStats, &pVol->pRecords[i], 0);
				break;
			}
		}
	}
	i = pVol->ulSelected;
	pthread_mutex_unlock(&pVol->mtx);
	return i ? 0 : 2;
}

EXPORT int GetRecordPath(void **ppID, uint32_t ulSID, char *pszPath)
{
	VOLUME *pVol = LockVolume(ppID);
	int nResult = 2;

	if (pszPath != NULL)
		pszPath[0] = '\0';
	if (pVol == NULL)
		return 1;
	if (ulSID >= 1 && ulSID <= pVol->ulRecords) {
		if (pszPath != NULL)
			CopyString(pszPath, 1024, pVol->pRecords[ulSID - 1].pszPath);
		nResult = 0;
	}
	pthread_mutex_unlock(&pVol->mtx);
	return nResult;
}

EXPORT int FillClusterMap(void **ppID, unsigned char *pPixels, uint64_t ullPixelCount,
	uint64_t ullClustersPerPixel, const unsigned char *aColors)
{
	/* Kinds from least to most important: a pixel takes the highest among its clusters */
	static const unsigned char aKindOfRank[8] = { KIND_FREE, KIND_FILE, KIND_OPTIMIZED, KIND_FOLDER,
		KIND_ZONE, KIND_METADATA, KIND_FRAGMENTED, KIND_SELECTED };
	VOLUME *pVol = LockVolume(ppID);
	uint64_t ullUsedPixels, p, c, ullLast;
	unsigned uRank, uBest, uColor;

	if (pVol == NULL)
		return 1;
	if (pPixels == NULL || aColors == NULL) {
		pthread_mutex_unlock(&pVol->mtx);
		return 2;
	}
	if (ullClustersPerPixel == 0)
		ullClustersPerPixel = 1;
	ullUsedPixels = pVol->ullTotal / ullClustersPerPixel + (pVol->ullTotal % ullClustersPerPixel != 0);
	for (p = 0; p < ullPixelCount; p++) {
		uBest = 0;
		if (p < ullUsedPixels) {
			c = p * ullClustersPerPixel;
			ullLast = ullClustersPerPixel < pVol->ullTotal - c ? c + ullClustersPerPixel : pVol->ullTotal;
			for (; c < ullLast && uBest < 7; c++) {
				uint32_t ulOwner = pVol->pulMap[c];

				if (ulOwner == MAP_FREE) {
					uRank = 0;
				} else if (ulOwner == MAP_META) {
					uRank = 5;
				} else if (ulOwner == MAP_ZONE) {
					uRank = 4;
				} else {
					const RECORD *pRec = &pVol->pRecords[ulOwner - 1];

					uRank = ulOwner == pVol->ulSelected ? 7 : pRec->ulFragCount > 1 ? 6 :
						(pRec->ulAttributes & RECORD_FLAG_DIRECTORY) ? 3 : pRec->bOptimized ? 2 : 1;
				}
				if (uRank > uBest)
					uBest = uRank;
			}
		}
		uColor = aColors[aKindOfRank[uBest]] & 0x0F;
		if (p & 1)
			pPixels[p / 2] = (unsigned char)((pPixels[p / 2] & 0xF0) | uColor);
		else
			pPixels[p / 2] = (unsigned char)((pPixels[p / 2] & 0x0F) | (uColor << 4));
	}
	pthread_mutex_unlock(&pVol->mtx);
	return 0;
}

/*
 * Log flags: SetLogConfig ORs them into the volume's flags, UnSetLogConfig clears them.
 */
static int ChangeLogFlags(void **ppID, uint32_t ulSet, uint32_t ulClear)
{
	VOLUME *pVol = LockVolume(ppID);

	if (pVol == NULL)
		return 1;
	pVol->ulLogFlags = (pVol->ulLogFlags & ~ulClear) | ulSet;
	pthread_mutex_unlock(&pVol->mtx);
	return 0;
}

EXPORT int SetLogConfig(void **ppID, uint32_t ulFlags)
{
	return ChangeLogFlags(ppID, ulFlags, 0);
}

EXPORT int UnSetLogConfig(void **ppID, uint32_t ulFlags)
{
	return ChangeLogFlags(ppID, 0, ulFlags);
}
