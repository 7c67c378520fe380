/*
 * Derives the Link's input and output security keys from a user name, a token and two nonces, and
 * installs them on the shared Link.
 */
using System;
using Aio;
using SYSALIN;
using RENNOTIA;
using UnityEngine;

public static class LuaHelper
{
    // l1 ++ l2
    static byte[] Concat(byte[] a, byte[] b)
    {
        var ret = new byte[a.Length + b.Length];
        Array.Copy(a, ret, a.Length);
        Array.Copy(b, 0, ret, a.Length, b.Length);
        return ret;
    }
    static byte[] GenerateKeyByPassword(byte[] identity, byte[] password, byte[] nonce)
    {
        return new System.Security.Cryptography.HMACMD5(password).ComputeHash(Octets.Wrap(identity).Append(nonce).GetBytes());
    }

    /// <summary>
    /// The password is MD5 of userName followed by token. Each key is HMAC-MD5, keyed by that
    /// password, over userName followed by a nonce. The given nonce yields the output key and a
    /// fresh random 16-byte nonce yields the input key; that second nonce is returned for the
    /// caller to pass on.
    /// </summary>
    public static byte[] GenKeyExchangeNonceAndSetInOutSecurity(byte[] userName, byte[] token, byte[] nonce)
    {
        var password = System.Security.Cryptography.MD5.Create().ComputeHash(Concat(userName, token));
        var identity = userName;
        var key = GenerateKeyByPassword(identity, password, nonce);
        Aio.Link link = Aio.Server.I.Link;
        link.SetOutputSecurityKey(key);
        var nonce2 = new byte[16];
        System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(nonce2);
        var octets = new Octets(nonce2);
        key = GenerateKeyByPassword(identity, password, nonce2);
        link.SetInputSecurityKey(key);
        return octets.GetBytes();
    }
}
