/*
 * Holds the subkey tables for single DES (32 words per direction) and triple DES (96 words, three
 * times as many); the constructors only allocate zeroed arrays.
 */
using System.Security.Cryptography;

public struct des_context
{
    public uint[] esk;  /* DES encryption subkeys */
    public uint[] dsk;
    public des_context(int a)
    {
        esk = new uint[32];
        dsk = new uint[32];
    }
}

public struct des3_context
{
    public uint[] esk;
    public uint[] dsk;
    public des3_context(int a)
    {
        esk = new uint[96];     /* 3DES subkeys       */
        dsk = new uint[96];     /* 3DES subkeys       */
    }
}
