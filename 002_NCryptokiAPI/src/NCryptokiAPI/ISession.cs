using System.Runtime.InteropServices;

namespace Jaldelio.NCryptoki
{
	/// <summary>
	/// Session interface.
	/// </summary>
	[GuidAttribute("6D1CADE4-2543-4d0c-A385-9BE7CFFE8AC7")]
	public interface ISession
	{
		/// <summary>
		/// Closes the session without destroying the PKCS #11 session object.
		/// </summary>
		int Close();

		/// <summary>
		/// Decrypt a single buffer of data.
		/// </summary>
		/// <param name="data">The encrypted buffer of data to be decrypted.</param>
		/// <returns>The decrypted buffer of data.</returns>
		byte[] Decrypt([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Computes the digest of a portion of data and continues a multiple-part decryption operation
		/// </summary>
		/// <param name="data">The encrypted buffer of data to be decrypted.</param>
		/// <returns>The decrypted buffer of data.</returns>
		byte[] DecryptDigestUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Obtains the final data portion of multiple-part decryption operation.
		/// </summary>
		/// <returns>The last buffer of decrypted data.</returns>
		byte[] DecryptFinal();

		/// <summary>
		/// Continues a multiple-part decryption operation.
		/// </summary>
		/// <param name="data">The encrypted buffer of data to be decrypted.</param>
		/// <returns>The decrypted buffer of data.</returns>
		byte[] DecryptUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Initializes a decryption operation.
		/// </summary>
		/// <param name="mech">The decryption mechanism to be used.</param>
		/// <param name="key">The key to be used for decryption.</param>
		int DecryptInit(Mechanism mech, Key key);

		/// <summary>
		/// Continues a multiple-part decryption and verification operation.
		/// </summary>
		/// <param name="data">The buffer of data to be decrypted.</param>
		/// <returns>The decrypted buffer of data.</returns>
		byte[] DecryptVerifyUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

	
		/// <summary>
		/// Digests a buffer of data.
		/// </summary>
		/// <param name="data">The buffer to be digested.</param>
		/// <returns>The buffer message digest.</returns>
		byte[] Digest([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Continues a multiple-part digesting and encryption operation.
		/// </summary>
		/// <param name="data">The buffer of data to be digested.</param>
		/// <param name="key">The encryption Key.</param>
		/// <returns>The encrypted buffer of data.</returns>
		byte[] DigestEncryptUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data, Key key);

		/// <summary>
		/// Obtains the final data portion of multiple-part digesting operation.
		/// </summary>
		/// <returns>The last buffer of digest output.</returns>
		byte[] DigestFinal();

		/// <summary>
		/// Initializes a digesting operation.
		/// </summary>
		/// <param name="mech">The digesting mechanism to be used.</param>
		int DigestInit(Mechanism mech);

		/// <summary>
		/// Continues a multiple-part digesting operation by digesting the value of a secret key as part of the data already digested.
		/// </summary>
		/// <param name="key">The secret key to be digested.</param>
		/// <returns>The buffer message digest.</returns>
		byte[] DigestKey(Key key);

		/// <summary>
		/// Continues a multiple-part digesting operation.
		/// </summary>
		/// <param name="data">The buffer of data to be digested.</param>
		int DigestUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Encrypts a single buffer of data.
		/// </summary>
		/// <param name="data">The buffer of data to be encrypted.</param>
		/// <returns>The encrypted buffer of data.</returns>
		byte[] Encrypt([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Obtains the final data portion of multiple-part encryption operation.
		/// </summary>
		/// <returns>The last portion of encrypted data.</returns>
		byte[] EncryptFinal();

		/// <summary>
		/// Initializes an encryption operation.
		/// </summary>
		/// <param name="mech">The encryption mechanism to be used.</param>
		/// <param name="key">The key to be used for encryption.</param>
		int EncryptInit(Mechanism mech, Key key);

		/// <summary>
		/// Continues a multiple-part encryption operation.
		/// </summary>
		/// <param name="data">The buffer of data to be encrypted.</param>
		/// <returns>The encrypted buffer of data.</returns>
		byte[] EncryptUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Generates a secret key or a set of domain parameters using the generation mechanism.
		/// </summary>
		/// <param name="mech">The key generation mechanism.</param>
		/// <param name="attList">Attributes of the generated key.</param>
		Key GenerateKey(Mechanism mech, CryptokiCollection attList);

		/// <summary>
		/// Generates a public/private key pair using the generation mechanism.
		/// </summary>
		/// <param name="mech">The key pair generation mechanism.</param>
		/// <param name="attListPub">Attributes of the generated public key.</param>
		/// <param name="attListPri">Attributes of the generated private key.</param>
		Key[] GenerateKeyPair(Mechanism mech, CryptokiCollection attListPub, CryptokiCollection attListPri);

		/// <summary>
		/// Generates a random number.
		/// </summary>
		/// <param name="len">Number of random bytes.</param>
		byte[] GenerateRandom(int len);

		/// <summary>
		/// Gets the function status.
		/// </summary>
		int GetFunctionStatus();

		/// <summary>
		/// Gets the state of the cryptographic operations in a session.
		/// </summary>
		/// <returns>The encoded state as a buffer</returns>
		byte[] GetOperationState();

		/// <summary>
		/// Gets information about a session.
		/// </summary>
		SessionInfo Info{get;}

		/// <summary>
		/// Indicates weather the user is currently logged in.
		/// </summary>
		bool IsLoggedIn{get;}

		/// <summary>
		/// Indicates whether the session is open.
		/// </summary>
		bool IsOpen{get;}

		/// <summary>
		/// Logs the user into the token.
		/// </summary>
		/// <param name="userType"></param>
		/// <param name="pin"></param>
		int Login(int userType, string pin);

		/// <summary>
		/// Passes the PIN bytes unchanged, for PINs that are not text; otherwise the same as the
		/// string overload.
		/// </summary>
		int Login(int userType, [In, MarshalAs(UnmanagedType.LPArray)] byte[] pin);

		/// <summary>
		/// Logs the user out from the token.
		/// </summary>
		int Logout();

		/// <summary>
		/// Initializes the normal user's PIN. 
		/// </summary>
		/// <param name="pin"></param>
		int InitPIN(string pin);

		/// <summary>
		/// Byte form of InitPIN; in PKCS #11 this needs a session logged in as the security
		/// officer.
		/// </summary>
		int InitPIN([In, MarshalAs(UnmanagedType.LPArray)] byte[] pin);


		/// <summary>
		/// Gets the objects manager.
		/// </summary>
		CryptokiObjects Objects{get;}

		/// <summary>
		/// Mixes additional seed material into the token's random number generator.
		/// </summary>
		/// <param name="seed"></param>
		int SeedRandom([In, MarshalAs(UnmanagedType.LPArray)] byte[] seed);

		/// <summary>
		/// Restores the cryptographic operations state of a session.
		/// </summary>
		/// <param name="data"></param>
		/// <param name="encKey"></param>
		/// <param name="autKey"></param>
		int SetOperationState([In, MarshalAs(UnmanagedType.LPArray)]byte[] data, Key encKey, Key autKey);

		/// <summary>
		/// Sets normal user's PIN.
		/// </summary>
		/// <param name="oldPin"></param>
		/// <param name="newPin"></param>
		int SetPIN(string oldPin, string newPin);

		/// <summary>
		/// Byte form of SetPIN, with both PINs passed as raw bytes; PKCS #11 requires the old PIN
		/// to match the current one.
		/// </summary>
		int SetPIN([In, MarshalAs(UnmanagedType.LPArray)] byte[] oldPin, [In, MarshalAs(UnmanagedType.LPArray)] byte[] newPin);


		/// <summary>
		/// Signs a buffer of data.
		/// </summary>
		/// <param name="data"></param>
		byte[] Sign([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Continues a multiple-part signature and encryption operation.
		/// </summary>
		/// <param name="data"></param>
		byte[] SignEncryptUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Obtains the signature for a multiple-part signing operation.
		/// </summary>
		byte[] SignFinal();

		/// <summary>
		/// Initializes a signature operation.
		/// </summary>
		/// <param name="mech"></param>
		/// <param name="key"></param>
		int SignInit(Mechanism mech, Key key);

		/// <summary>
		/// Signs data in a single operation.
		/// </summary>
		/// <param name="data"></param>
		byte[] SignRecover([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Initializes a signature operation.
		/// </summary>
		/// <param name="mech">The signature mechanism to be used.</param>
		/// <param name="key"></param>
		int SignRecoverInit(Mechanism mech, Key key);

		/// <summary>
		/// Feeds one more part after SignInit; SignFinal then returns the signature and ends the
		/// operation.
		/// </summary>
		int SignUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Creates a new key object on the token from wrappedKey, decrypted with unwrappingKey,
		/// using attList as its template; unwrappingKey must allow unwrapping.
		/// </summary>
		Key UnwrapKey(Mechanism mech, Key unwrappingKey
			, [In, MarshalAs(UnmanagedType.LPArray)] byte[] wrappedKey, CryptokiCollection attList);

		/// <summary>
		/// Single-part verification after VerifyInit; under PKCS #11 the operation ends whatever
		/// the outcome, so the next check needs a new VerifyInit.
		/// </summary>
		int Verify([In, MarshalAs(UnmanagedType.LPArray)] byte[] data
			, [In, MarshalAs(UnmanagedType.LPArray)] byte[] signature);

		/// <summary>
		/// Ends a VerifyInit and VerifyUpdate sequence by checking the signature over all parts fed
		/// so far.
		/// </summary>
		int VerifyFinal([In, MarshalAs(UnmanagedType.LPArray)] byte[] signature);

		/// <summary>
		/// Must come first; a session holds one active verification at a time, and PKCS #11 refuses
		/// to start another before the current one ends.
		/// </summary>
		int VerifyInit(Mechanism mech, Key key);

		/// <summary>
		/// Pairs with VerifyRecoverInit, not with VerifyInit.
		/// </summary>
		int VerifyRecover([In, MarshalAs(UnmanagedType.LPArray)] byte[] data
			, [In, MarshalAs(UnmanagedType.LPArray)] byte[] signature);

		/// <summary>
		/// Starts a verification in which the data is recovered from the signature itself.
		/// </summary>
		int VerifyRecoverInit(Mechanism mech, Key key);

		/// <summary>
		/// Call any number of times between VerifyInit and VerifyFinal; PKCS #11 does not allow
		/// mixing this with single-part Verify in one operation.
		/// </summary>
		int VerifyUpdate([In, MarshalAs(UnmanagedType.LPArray)] byte[] data);

		/// <summary>
		/// Returns keyToWrap encrypted under wrappingKey; keyToWrap must be extractable and
		/// wrappingKey must allow wrapping.
		/// </summary>
		byte[] WrapKey(Mechanism mech, Key wrappingKey, Key keyToWrap);

		/// <summary>
		/// Gets the token object.
		/// </summary>
		Token Token{get;}
				
	}
}
