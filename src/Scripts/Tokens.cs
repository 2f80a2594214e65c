/*
 * Obtains and caches access tokens for the backend. A token request posts the public key, the
 * current time and an HMAC-SHA256 of both keyed with the secret, and the text reply is parsed into
 * a Token with an expiry. Requests are cached per public key and handed out while still pending.
 * Once a request has finished, a token within a minute of expiring is replaced by a fresh request
 * on the next getToken call.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace LanriTo {
	//access tokens
	public sealed class Tokens {
		
		/// <summary>
		/// One request per public key, shared by all callers; renewal replaces the entry rather
		/// than removing it.
		/// </summary>
		private static Dictionary<string, TokenRequest> cache = new Dictionary<string, TokenRequest>();
		
		/// <summary>
		/// Absolute expiry in milliseconds, fixed at construction from a relative duration; e.g.
		/// byDeltaSeconds(3600) expires 3,600,000 ms after creation.
		/// </summary>
		public class Expiration {
            private readonly long millis;
            
            public Expiration(long expires) {
            	millis = Utils.CurrentTimeMillis() + expires;
            }
            
            public long getTimeBeforeExpiration() {
            	return millis - Utils.CurrentTimeMillis();
            }
            
            public bool isExpired() {
            	return getTimeBeforeExpiration() < 0;
            }
            
            public bool nearExpiration() {
            	return getTimeBeforeExpiration() < 60000; //1 min
            }
            
            public static Expiration byDeltaSeconds(int seconds) {
            	return new Expiration(1000 * seconds);
            }
        }
        
        /// <summary>
        /// Wraps a pending WWW post. getToken is null until the post is done, then parses the reply
        /// once and keeps the Token.
        /// </summary>
        public class TokenRequest {
            private readonly WWW job;
            private Token token;
            
            private readonly string publicKey;
           
            public TokenRequest(WWW job, string publicKey) {
            	this.job = job;
            	this.publicKey = publicKey;
            }
            
            public Token getToken {
            	get {
                    if (token == null && isDone)
                        token = processResponse(job.text, publicKey);
                    return token;
            	}
            }
        
            public bool isDone {
            	get {
            		return job.isDone;
            	}
            }
        }

        public class Token {
            public readonly Expiration expires;
            public readonly string token;
            public readonly Result result;
            public readonly string publicKey;
            
            public Token(string token, Result result, string publicKey, Expiration expires) {
                this.token = token;	
                this.expires = expires;
                this.publicKey = publicKey;
                this.result = result;
            }
        }
        
        public enum Result {
            Error, Ok
        }

		/// <summary>
		/// A pending request is returned as is, so callers must poll isDone. A failed reply gets a
		/// zero-second expiry, so it counts as near expiration and the next call starts a new
		/// request.
		/// </summary>
		public static TokenRequest getToken(string publicKey, string secretKey) {
            if (!cache.ContainsKey(publicKey))
                cache[publicKey] = getTokenMulti(publicKey, secretKey);
            var token = cache[publicKey];
            if (token.isDone && token.getToken.expires.nearExpiration()) {
            	return getNewToken(publicKey, secretKey);
            }
            return token;
        }
		
		public static TokenRequest getNewToken(string publicKey, string secretKey) {
			cache[publicKey] = getTokenMulti(publicKey, secretKey);
			var token = cache[publicKey];
			return token;
		}
		
		/// <summary>
		/// Expects "Ok,&lt;token&gt;,&lt;seconds&gt;"; an empty first field means Error, and a
		/// first field that is not a Result name makes Enum.Parse throw.
		/// </summary>
		private static Token processResponse(string text, string publicKey) {
		    var tmp = text.Split(',');

            var result = Result.Error;
		    if (tmp[0] != null && tmp[0].Length > 0)
		        result = (Result)Enum.Parse(typeof(Result), tmp[0]);
		    
		    if (result == Result.Ok) {
		        var tk = tmp[1];
				int delta = int.Parse(tmp[2]);
				var expires = Expiration.byDeltaSeconds(delta);
				
				return new Token(tk, result, publicKey, expires);
		    } 
		    return new Token(string.Empty, Result.Error, publicKey, Expiration.byDeltaSeconds(0));
		}
    
		/// <summary>
		/// The data field is the local time as text, and the hmac covers publicKey followed by it;
		/// the URL switches to Backend.debugUrl when Backend.debug is set.
		/// </summary>
		private static TokenRequest getTokenMulti(string publicKey, string secretKey)
		{    
		    WWWForm form = new WWWForm();
		    form.AddField("key", publicKey);  
		    string data = System.DateTime.Now.ToString();
		    form.AddField("data", data);
		    form.AddField("hmac", encode(secretKey, publicKey+data));

		    string url = "";
		    
		    if (Backend.debug) {
		    	url = Backend.debugUrl + "/rest/auth/newToken";
		    }
		    else {
		    	url = "https://backend.example/rest/auth/newToken";		    	
		    }
		    
		    WWW job = new WWW(url, form);
		    return new TokenRequest(job, publicKey);
		}

		/// <summary>
		/// HMAC-SHA256 keyed by the UTF-8 secret over the UTF-8 data, returned as 64 lowercase hex
		/// characters.
		/// </summary>
		private static string encode(string key, string data) {
	    	var hmac = new System.Security.Cryptography.HMACSHA256(Encoding.UTF8.GetBytes(key));
	    	byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
	    	return Tokens.ToHex(hash);
	    }
	    
	    /// <summary>
	    /// Two lowercase hex digits per byte, high nibble first; e.g. 0xA7 becomes "a7".
	    /// </summary>
	    public static string ToHex(byte[] bytes) {
            char[] c = new char[bytes.Length * 2];

            byte b;

            for(int bx = 0, cx = 0; bx < bytes.Length; ++bx, ++cx) {
                b = ((byte)(bytes[bx] >> 4));
                c[cx] = (char)(b > 9 ? b - 10 + 'a': b + '0');
                b = ((byte)(bytes[bx] & 0x0F));        
                c[++cx] = (char)(b > 9 ? b - 10 + 'a': b + '0');
            }
        
            string s = new string(c);

            return s;
        }
        
        /// <summary>
        /// Reads characters in pairs, ignoring an odd trailing one; e.g. "a7f" gives the single
        /// byte 0xA7.
        /// </summary>
        public static byte[] hexToBytes (string hex) {
        	byte[] arr = new byte[hex.Length >> 1];
            for (int i = 0; i < hex.Length >> 1; ++i)
            {
                arr[i] = (byte)((GetHexVal(hex[i << 1]) << 4) + (GetHexVal(hex[(i << 1) + 1])));
            }
            return arr;
        }
        
        /// <summary>
        /// ASCII arithmetic: codes below 58 ('0'–'9') subtract 48 and others subtract 87, so
        /// lowercase 'a'–'f' map to 10–15 and other characters give values outside 0–15.
        /// </summary>
        private static int GetHexVal(char hex) {
            int val = (int)hex;
            return val - (val < 58 ? 48 : 87);
        }
	}
}
