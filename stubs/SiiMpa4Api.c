/*
 * Stand-in for the printer maker's native SiiMpa4Api.dll, built on this machine only (see
 * SiiMpa4Api.targets): a loopback printer. Each open session echoes the commands written to it;
 * its status word stays 0 while it is open. On Windows the real DLL is used instead.
 * Every function returns 0 for success and nonzero for failure.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MP_ERR_PARAM 1
#define MP_ERR_SESSION 2
#define MP_ERR_BUFFER 3
#define MP_ERR_MEMORY 4
#define MAX_SESSIONS 16

struct session {
    uint32_t id;                /* 0 when the slot is free; a free slot is all zeros */
    uint32_t timeout;
    uint32_t status;
    unsigned char *waiting;     /* the echo that waits for MpRead */
    uint32_t waitingLength;
};

static struct session sessions[MAX_SESSIONS];
static uint32_t lastId;

static struct session *find(uint32_t id)
{
    for (int i = 0; id != 0 && i < MAX_SESSIONS; i++)
        if (sessions[i].id == id)
            return &sessions[i];
    return NULL;
}

int MpOpenW(const uint16_t *pszName, uint32_t *pdwSessionId)
{
    if (pszName == NULL || pszName[0] == 0)
        return MP_ERR_PARAM;
    for (int i = 0; i < MAX_SESSIONS; i++) {
        if (sessions[i].id == 0) {
            sessions[i].id = ++lastId;
            *pdwSessionId = sessions[i].id;
            return 0;
        }
    }
    return MP_ERR_SESSION;
}

int MpClose(uint32_t dwSessionId)
{
    struct session *s = find(dwSessionId);
    if (s == NULL)
        return MP_ERR_SESSION;
    free(s->waiting);
    memset(s, 0, sizeof *s);
    return 0;
}

int MpSetResponseTimeout(uint32_t dwSessionId, uint32_t dwTimeout)
{
    struct session *s = find(dwSessionId);
    if (s == NULL)
        return MP_ERR_SESSION;
    s->timeout = dwTimeout;
    return 0;
}

int MpRead(uint32_t dwSessionId, void *pData, uint32_t cbData, uint32_t *pcbNeeded)
{
    struct session *s = find(dwSessionId);
    if (s == NULL)
        return MP_ERR_SESSION;
    *pcbNeeded = s->waitingLength;
    if (cbData < s->waitingLength)
        return MP_ERR_BUFFER;
    if (s->waitingLength > 0)
        memcpy(pData, s->waiting, s->waitingLength);
    free(s->waiting);
    s->waiting = NULL;
    s->waitingLength = 0;
    return 0;
}

int MpWriteAndWaitResponse(uint32_t dwSessionId, const void *pCmd, uint32_t cbCmd, void *pData,
                           uint32_t cbData, uint32_t *pcbNeeded, int32_t bReadFlag, int32_t bIncASBData)
{
    struct session *s = find(dwSessionId);
    if (s == NULL)
        return MP_ERR_SESSION;
    if (!bReadFlag) {
        unsigned char *waiting = realloc(s->waiting, s->waitingLength + cbCmd + 1);
        if (waiting == NULL)
            return MP_ERR_MEMORY;
        if (cbCmd > 0)
            memcpy(waiting + s->waitingLength, pCmd, cbCmd);
        s->waiting = waiting;
        s->waitingLength += cbCmd;
        *pcbNeeded = 0;
        return 0;
    }
    uint32_t asbLength = bIncASBData ? sizeof s->status : 0;
    *pcbNeeded = asbLength + cbCmd;
    if (cbData < *pcbNeeded)
        return MP_ERR_BUFFER;
    unsigned char *response = pData;
    for (uint32_t i = 0; i < asbLength; i++)
        response[i] = (unsigned char)(s->status >> (8 * i));
    if (cbCmd > 0)
        memcpy(response + asbLength, pCmd, cbCmd);
    return 0;
}

int MpGetStatus(uint32_t dwSessionId, uint32_t *pdwStatus)
{
    struct session *s = find(dwSessionId);
    if (s == NULL)
        return MP_ERR_SESSION;
    *pdwStatus = s->status;
    return 0;
}
