/*
 * Stand-in for sviusb20.dll, the SVI board's native USB library, for machines without the board.
 * It is not the real driver: it holds only the ten functions that src/SVIUSB/CAPI.cs calls.
 *
 * SVIUSB20_BOARD  the connected board's id (5 or 0x05), read at each Open; unset or empty: no
 *                 board, or its power is off.
 * SVIUSB20_FLASH  the folder where the update functions write firmware.bin, fpga.bin or pll.bin;
 *                 the current folder when unset.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SVIUSB20_RET_NORMAL 1U
#define SVIUSB20_RET_ERROR_DEVOPEN 0xF0000001U
#define SVIUSB20_RET_ERROR_MULTIOPEN 0xF0000002U
#define SVIUSB20_RET_ERROR_NOOPEN 0xF0000003U
#define SVIUSB20_RET_ERROR_COM 0xF0000005U

static int opened;
static uint32_t board;
static uint8_t i2c_register;

void SVIUSB20_Init(void)
{
}

void SVIUSB20_End(void)
{
    opened = 0;
}

uint32_t SVIUSB20_Open(uint32_t ulAppWho)
{
    const char *id = getenv("SVIUSB20_BOARD");
    (void)ulAppWho;
    if (id == NULL || *id == '\0')
        return SVIUSB20_RET_ERROR_DEVOPEN;
    if (opened)
        return SVIUSB20_RET_ERROR_MULTIOPEN;
    board = (uint32_t)strtoul(id, NULL, 0);
    opened = 1;
    return SVIUSB20_RET_NORMAL;
}

uint32_t SVIUSB20_Close(uint32_t ulAppWho)
{
    (void)ulAppWho;
    if (!opened)
        return SVIUSB20_RET_ERROR_NOOPEN;
    opened = 0;
    return SVIUSB20_RET_NORMAL;
}

uint32_t SVIUSB20_I2COneBlockWrite(uint32_t ulSlaveAdr, uint32_t ulLen, uint32_t ulWriteMode, const uint8_t *pucSendBuf)
{
    (void)ulSlaveAdr;
    (void)ulWriteMode;
    if (!opened)
        return SVIUSB20_RET_ERROR_NOOPEN;
    if (ulLen > 0)
        i2c_register = pucSendBuf[0];
    return SVIUSB20_RET_NORMAL;
}

uint32_t SVIUSB20_I2COneBlockRead(uint32_t ulSlaveAdr, uint32_t ulLen, uint32_t ulReadMode, uint8_t *pucRcvBuf)
{
    (void)ulReadMode;
    if (!opened)
        return SVIUSB20_RET_ERROR_NOOPEN;
    memset(pucRcvBuf, 0, ulLen);
    if (ulSlaveAdr == 0x08 && i2c_register == 0x09 && ulLen > 0)
        pucRcvBuf[0] = (uint8_t)board;
    return SVIUSB20_RET_NORMAL;
}

/* GET_STATUS of CAPI.cs: twelve uints; all zero, so ulOPStatus 0 reads as idle. */
uint32_t SVIUSB20_GetStatus(uint32_t *pGetStatus)
{
    if (!opened)
        return SVIUSB20_RET_ERROR_NOOPEN;
    memset(pGetStatus, 0, 12 * sizeof(uint32_t));
    return SVIUSB20_RET_NORMAL;
}

static uint32_t flash(const char *name, const uint8_t *data, uint32_t size)
{
    const char *folder = getenv("SVIUSB20_FLASH");
    char path[4096];
    FILE *file;
    size_t written;
    if (!opened)
        return SVIUSB20_RET_ERROR_NOOPEN;
    snprintf(path, sizeof path, "%s/%s", folder != NULL && *folder != '\0' ? folder : ".", name);
    file = fopen(path, "wb");
    if (file == NULL)
        return SVIUSB20_RET_ERROR_COM;
    written = fwrite(data, 1, size, file);
    if (fclose(file) != 0 || written != size)
        return SVIUSB20_RET_ERROR_COM;
    return SVIUSB20_RET_NORMAL;
}

uint32_t SVIUSB20_FirmwareUpdate(const uint8_t *lpFirmData, uint32_t ulDataSize)
{
    return flash("firmware.bin", lpFirmData, ulDataSize);
}

uint32_t SVIUSB20_FpgaUpdate(const uint8_t *lpFpgaData, uint32_t ulDataSize)
{
    return flash("fpga.bin", lpFpgaData, ulDataSize);
}

uint32_t SVIUSB20_PllUpdate(const uint8_t *lpPllData, uint32_t ulDataSize)
{
    return flash("pll.bin", lpPllData, ulDataSize);
}
