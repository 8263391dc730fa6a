/*
 * Stand-in for the camera maker's SDK library (EDSDK.dll), for machines without it.
 *
 * A plain replacement with no camera attached: it starts and stops, hands out a camera list
 * that stays empty, counts and releases references and pumps no events. It exports only the
 * functions of src/EdsdkLib/NativeMethods.cs that the program reaches when no camera is found.
 * The build compiles it into libEDSDK.so on Linux (gcc -shared -fPIC), next to the program,
 * where Mono finds it for [DllImport("EDSDK.dll")].
 */
#include <stdlib.h>

typedef unsigned int EdsError;

#define EDS_ERR_OK                0x00000000
#define EDS_ERR_INTERNAL_ERROR    0x00000002
#define EDS_ERR_INVALID_HANDLE    0x00000061
#define EDS_ERR_INVALID_POINTER   0x00000062
#define EDS_ERR_INVALID_INDEX     0x00000063

/* A reference-counted object; the only kind here is the camera list. */
typedef struct
{
    int refCount;
    int childCount;
} EdsObject;

static int initializeCount;

EdsError EdsInitializeSDK(void)
{
    ++initializeCount;
    return EDS_ERR_OK;
}

EdsError EdsTerminateSDK(void)
{
    if (initializeCount == 0) { return EDS_ERR_INTERNAL_ERROR; }
    --initializeCount;
    return EDS_ERR_OK;
}

EdsError EdsGetCameraList(EdsObject **outCameraListRef)
{
    if (outCameraListRef == NULL) { return EDS_ERR_INVALID_POINTER; }
    if (initializeCount == 0) { return EDS_ERR_INTERNAL_ERROR; }

    EdsObject *list = malloc(sizeof(EdsObject));
    if (list == NULL) { return EDS_ERR_INTERNAL_ERROR; }
    list->refCount = 1;
    list->childCount = 0; /* no camera attached */
    *outCameraListRef = list;
    return EDS_ERR_OK;
}

EdsError EdsGetChildCount(EdsObject *inRef, int *outCount)
{
    if (inRef == NULL) { return EDS_ERR_INVALID_HANDLE; }
    if (outCount == NULL) { return EDS_ERR_INVALID_POINTER; }
    *outCount = inRef->childCount;
    return EDS_ERR_OK;
}

EdsError EdsGetChildAtIndex(EdsObject *inRef, int inIndex, void **outRef)
{
    if (inRef == NULL) { return EDS_ERR_INVALID_HANDLE; }
    if (outRef == NULL) { return EDS_ERR_INVALID_POINTER; }
    /* The list never has children. */
    return EDS_ERR_INVALID_INDEX;
}

EdsError EdsRelease(EdsObject *inRef)
{
    if (inRef == NULL) { return EDS_ERR_INVALID_HANDLE; }
    if (--inRef->refCount == 0) { free(inRef); }
    return EDS_ERR_OK;
}

EdsError EdsGetEvent(void)
{
    /* No camera, so no events are waiting. */
    return EDS_ERR_OK;
}
