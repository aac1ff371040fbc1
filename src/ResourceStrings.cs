/*
 * Produces strings by id from an embedded binary manifest resource and caches them in a concurrent
 * dictionary. GetString serves cached values and otherwise calls Decrypt. Under a lock on the
 * cache, Decrypt opens the resource lazily through BinaryResourceReader, derives a key once, seeks
 * to an id-dependent offset and reads one entry, following redirects to other ids. Outside the
 * lock it XORs the bytes with generator and token bytes, expands them with Decompress when needed,
 * and builds the string.
 */
using System;

internal static partial class ResourceStrings
{
	/// <summary>
	/// Derived once during initialization; it masks entry offsets, lengths and per-entry key bytes
	/// on every later lookup.
	/// </summary>
	private static int decryptionKey;

	/// <summary>
	/// Used when no shared key exists; -1 means each entry stores its own key length.
	/// </summary>
	private static short keyLength;

	/// <summary>
	/// The dictionary instance is also the lock object that guards the reader, the stream position
	/// and the key state.
	/// </summary>
	private static System.Collections.Concurrent.ConcurrentDictionary<int, string> cache;

	/// <summary>
	/// Null until the first lookup and again after Release; a null reader makes the next miss run
	/// initialization again.
	/// </summary>
	private static ResourceStrings.BinaryResourceReader reader;

	private static int state;

	private static byte[] sharedKey;

	private static int seed;

	private static byte[] publicKeyToken;

	private static ResourceStrings.ResourceFlags flags;

	/// <summary>
	/// Creates the cache, ORs 16 into flags and adds a constant-derived value to seed, which
	/// initialization consumes once and then zeroes.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static ResourceStrings()
	{
		int initial = -2070293170;
		int offset = initial + -970623602;
		ResourceStrings.cache = new System.Collections.Concurrent.ConcurrentDictionary<int, string>();
		ResourceStrings.flags = (ResourceStrings.ResourceFlags)16 | ResourceStrings.flags;
		ResourceStrings.seed += -~-~~-(-~~-~((1176645898 ^ initial) + offset));
	}

	/// <summary>
	/// A miss calls Decrypt with caching requested, but an entry's own flag can still stop the
	/// result from being cached.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	internal static string GetString(int id)
	{
		string value;
		if (ResourceStrings.cache.TryGetValue(id, out value))
		{
			return value;
		}
		return ResourceStrings.Decrypt(id, true);
	}

	/// <summary>
	/// Runs in two phases: under the lock it initializes if needed and copies one entry's raw
	/// fields into locals; after the lock it decodes them.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private static string Decrypt(int id, bool cacheResult)
	{
		int baseKey = -951448213;
		int keyMix = baseKey ^ 1572430023;
		int key;
		int packed;
		string result = null;
		bool retry = false;
		byte[] data;
		int length;
		int header;
		byte[] keyBytes;
		int tableState;
		int marker;
		int check;
		byte[] token;
		// The loop only repeats for redirects, which replace id, release the lock and return here,
		// checking the cache for the new id first.
		while (true)
		{
			if (retry && ResourceStrings.cache.TryGetValue(id, out result))
			{
				return result;
			}
			bool lockTaken = false;
			System.Collections.Concurrent.ConcurrentDictionary<int, string> syncRoot = ResourceStrings.cache;
			try
			{
				// All lookups share one stream position, so the seek and the reads that follow
				// must not interleave with another thread.
				System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
				if (ResourceStrings.reader != null)
				{
					key = ResourceStrings.decryptionKey;
				}
				else
				{
					System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
					System.Reflection.Assembly assembly;
					try
					{
						assembly = System.Reflection.Assembly.GetCallingAssembly();
					}
					catch (System.PlatformNotSupportedException)
					{
						assembly = executingAssembly;
					}
					ResourceStrings.state = ResourceStrings.state | -742264125 + baseKey - keyMix;
					System.Text.StringBuilder name = new System.Text.StringBuilder();
					packed = 1776947954 ^ baseKey ^ keyMix;
					name.Append((char)(byte)(packed >> 8)).Append((char)(byte)(packed >> 16)).Append((char)(byte)(packed >> 24)).Append((char)(byte)packed);
					packed = -1467169405 - baseKey - keyMix;
					name.Append((char)(byte)(packed >> 24)).Append((char)(byte)packed).Append((char)(byte)(packed >> 8)).Append((char)(byte)(packed >> 16));
					packed = -1645029288 + baseKey + keyMix;
					name.Append((char)(byte)(packed >> 16)).Append((char)(byte)packed).Append((char)(byte)(packed >> 8));
					// The resource name is built character by character from the bytes of packed
					// integers.
					System.IO.Stream resourceStream = executingAssembly.GetManifestResourceStream(name.ToString());
					ResourceStrings.reader = new ResourceStrings.BinaryResourceReader(resourceStream);
					// The header starts with a little-endian short; XORed with a constant it gives
					// the shared key length, and zero means a second short holds the table key
					// length instead.
					short sharedKeyLength = (short)(ResourceStrings.reader.ReadInt16() ^ (short)~-(-~~-~-~-~(baseKey ^ 1572429799 ^ keyMix)));
					if (sharedKeyLength != 0)
					{
						ResourceStrings.sharedKey = ResourceStrings.reader.ReadBytes(sharedKeyLength);
					}
					else
					{
						ResourceStrings.keyLength = (short)(ResourceStrings.reader.ReadInt16() ^ (short)(-~-~~-(-~-~~(-1648172254 + baseKey + keyMix))));
					}
					assembly = executingAssembly;
					ResourceStrings.publicKeyToken = ResourceStrings.GetPublicKeyToken(ResourceStrings.GetAssemblyName(assembly));
					// The key combines seed, the low 32 bits of TimeSource.kp's value, constants
					// and the accumulator computed below.
					key = ResourceStrings.seed;
					ResourceStrings.seed = 0;
					long ticks = TimeSource.kp();
					key ^= (int)(uint)ticks;
					key ^= 1740012879 ^ baseKey ^ keyMix;
					key ^= -889559725 - baseKey - keyMix;
					int modulusBase = 2140727610 + baseKey ^ keyMix ^ key;
					int accumulator = (743879788 - baseKey + keyMix) * modulusBase % ((1540404978 ^ baseKey) - keyMix);
					int start = accumulator;
					int step = 743874612 - baseKey + keyMix;
					ITypedIterator<int> iterator = ((ISequence<int>)new SequenceFactory.SequenceSeed(baseKey + -1648196377 | keyMix)
					{
						pi = start
					}).GetEnumerator();
					try
					{
						// Each item is folded into the accumulator, and step shrinks by (3 +
						// accumulator) >> 8, so the result depends on every item in order.
						while (iterator.MoveNext())
						{
							int item = iterator.GetCurrent();
							accumulator ^= item - step;
							step -= 3 + accumulator >> 8;
						}
					}
					finally
					{
						if (iterator != null)
						{
							iterator.ResetState();
						}
					}
					key ^= (-1570933011 ^ baseKey) + keyMix + ~-(-~~-(-~~-~(1648196067 - baseKey - keyMix)));
					key ^= -~~-(-~-~-~~(-1831615233 + baseKey ^ keyMix));
					key += accumulator;
					ResourceStrings.state = ResourceStrings.state & (1840865397 ^ baseKey) - keyMix ^ (1648198803 - baseKey ^ keyMix);
					ResourceStrings.decryptionKey = key;
					if (((int)ResourceStrings.flags & ~-~-~-(-~~-~(baseKey + -1648196395 | keyMix))) == 0)
					{
						ResourceStrings.state = (baseKey ^ 1572738061) - keyMix;
					}
				}
				// When state equals a derived value, a fixed three-character string is returned
				// without reading the resource and without caching it.
				if (ResourceStrings.state == 743918457 - baseKey + keyMix)
				{
					char[] fallback = new char[3];
					fallback[0] = (char)(baseKey + -743874423 ^ keyMix);
					fallback[1] = '0';
					fallback[2] = (char)(1648196463 - baseKey - keyMix);
					result = new string(fallback);
					return result;
				}
				// The stream offset comes from id XORed with the key and constants, so the same id
				// lands at a different position under a different key.
				int offset = id ^ (baseKey ^ 954420775 ^ keyMix) ^ key;
				offset ^= -1747110907 - baseKey + keyMix;
				ResourceStrings.reader.GetStream().Position = (long)offset;
				if (ResourceStrings.sharedKey != null)
				{
					keyBytes = ResourceStrings.sharedKey;
				}
				else
				{
					short entryKeyLength;
					// With per-entry lengths, the stored short is unmasked with a constant and the
					// entry offset.
					if (ResourceStrings.keyLength == -1)
					{
						entryKeyLength = (short)(ResourceStrings.reader.ReadInt16() ^ (baseKey ^ 1572417527) - keyMix ^ offset);
					}
					else
					{
						entryKeyLength = ResourceStrings.keyLength;
					}
					if (entryKeyLength == 0)
					{
						keyBytes = null;
					}
					else
					{
						keyBytes = ResourceStrings.reader.ReadBytes(entryKeyLength);
						// Byte i is XORed with byte i mod 4 of decryptionKey, lowest byte first; i
						// = 5 gives shift (3 & 5) << 3 = 8, the second byte.
						for (int i = 0; i != keyBytes.Length; i = 1 + i)
						{
							keyBytes[i] ^= (byte)(ResourceStrings.decryptionKey >> ((3 & i) << 3));
						}
					}
				}
				// One derived value of this word marks a redirect record instead of text.
				length = ResourceStrings.reader.ReadInt32() ^ offset ^ -~-~~-(-~~(baseKey + -1235008585 ^ keyMix)) ^ key;
				if (length == (743874493 - baseKey | keyMix))
				{
					byte[] redirect = ResourceStrings.reader.ReadBytes(4);
					id = baseKey + -1234941860 + keyMix ^ key;
					// The four bytes form the target id with byte order 2, 0, 3, 1 from lowest to
					// highest, XORed with the negated derived value.
					id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
					retry = true;
					continue;
				}
				// Everything needed after the lock is copied into locals here, so decoding runs
				// without holding the lock.
				tableState = ResourceStrings.state;
				marker = baseKey ^ 1570891841 ^ keyMix;
				check = tableState - 12;
				header = length;
				length &= -475439040 + baseKey - keyMix;
				data = ResourceStrings.reader.ReadBytes(length);
				token = ResourceStrings.publicKeyToken;
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(syncRoot);
				}
			}
			break;
		}
		// Three header bits above the length mask select single-byte characters, compressed
		// content and skipping the cache.
		bool isSingleByte = (header & (-575053625 ^ baseKey ^ keyMix)) != 0;
		bool isCompressed = (header & baseKey + -574454551 + keyMix) != 0;
		bool skipCache = (header & (baseKey ^ 2109300935 ^ keyMix)) != 0;
		byte[] buffer = data;
		byte[] keyMaterial = keyBytes;
		// Indexes 0 to 2 are read, so the entry's key must hold at least three bytes.
		byte salt = keyMaterial[1];
		int count = buffer.Length;
		byte previous = (byte)(11 + count ^ 7 + salt);
		uint generator = (keyMaterial[0] | (uint)keyMaterial[2] << 8) + ((uint)previous << 3);
		ushort bits = 0;
		int position = 0;
		// Each byte is XORed with salt, with 3 plus the previous stored byte and with one
		// generator byte; the generator advances every second byte, and its high 16 bits serve two
		// bytes, low byte first.
		while (position < count)
		{
			if ((position & 1) == 0)
			{
				generator = generator * (uint)(1648410388 - baseKey - keyMix) + (uint)(baseKey + -1645665364 + keyMix);
				bits = (ushort)(generator >> 16);
			}
			byte low = (byte)bits;
			bits >>= 8;
			byte current = buffer[position];
			buffer[position] = (byte)(current ^ salt ^ 3 + previous ^ low);
			position = 1 + position;
			// previous takes the byte as stored, before decoding, so the chaining runs over the
			// stored bytes.
			previous = current;
		}
		data = buffer;
		// When token presence agrees with tableState equalling marker, each byte is XORed with
		// token[index mod 8] rotated left by 3 bits; for example, 0x81 becomes 0x0C.
		if (token != null != !(tableState == marker))
		{
			for (int index = 0; index < length; index++)
			{
				byte tokenByte = token[7 & index];
				tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
				data[index] = (byte)(data[index] ^ tokenByte);
			}
		}
		byte[] plain;
		int plainLength;
		if (!isCompressed)
		{
			plain = data;
			plainLength = length;
		}
		else
		{
			// The size uses byte order 2, 3, 0, 1 from lowest to highest, so 00 00 10 00 gives 16;
			// the compressed data starts at index 4.
			plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
			plain = new byte[plainLength];
			ResourceStrings.Decompress(data, 4, plain);
		}
		if (isSingleByte && check == marker - 12)
		{
			char[] narrow = new char[plainLength];
			for (int index = 0; index < plainLength; index++)
			{
				narrow[index] = (char)plain[index];
			}
			result = new string(narrow);
		}
		else
		{
			// Characters are little-endian pairs: bytes 0x41, 0x00 give U+0041.
			char[] wide = new char[plainLength / 2];
			int charIndex = 0;
			for (int index = 0; index < plainLength; index = 2 + index)
			{
				wide[charIndex++] = (char)(plain[index] | plain[1 + index] << 8);
			}
			result = new string(wide);
		}
		// If this value differs from the one derived from marker, the decoded text is replaced by
		// a number formatted with a one-character format string.
		check += (1572430656 ^ baseKey) - keyMix + (3 & check) << 5;
		if (check != marker - 12 + ((-743874456 + baseKey ^ keyMix) + (marker - 12 & 3) << 5))
		{
			int numeric = length + id ^ (1548465487 ^ baseKey) - keyMix ^ check & 743875788 - baseKey + keyMix;
			System.Text.StringBuilder format = new System.Text.StringBuilder();
			packed = baseKey + -743874407 - keyMix;
			format.Append((char)(byte)packed);
			result = numeric.ToString(format.ToString());
		}
		if (!skipCache & cacheResult)
		{
			// Interning makes equal strings share one instance; the cache key is id, which after a
			// redirect is the target id.
			result = string.Intern(result);
			ResourceStrings.cache[id] = result;
			// When the cache count equals a derived value, the stream is closed and the key
			// material is dropped.
			if (ResourceStrings.cache.Count == (baseKey ^ 1572429972 ^ keyMix))
			{
				lock (ResourceStrings.cache)
				{
					if (ResourceStrings.reader != null)
					{
						ResourceStrings.reader.Release();
						ResourceStrings.reader = null;
						ResourceStrings.sharedKey = null;
						ResourceStrings.publicKeyToken = null;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Falls back to parsing FullName when GetName throws.
	/// </summary>
	private static System.Reflection.AssemblyName GetAssemblyName(System.Reflection.Assembly assembly)
	{
		System.Reflection.AssemblyName name;
		try
		{
			name = assembly.GetName();
		}
		catch
		{
			name = new System.Reflection.AssemblyName(assembly.FullName);
		}
		return name;
	}

	/// <summary>
	/// An empty token becomes null, so the later XOR step treats it like a missing token.
	/// </summary>
	private static byte[] GetPublicKeyToken(System.Reflection.AssemblyName name)
	{
		byte[] token = name.GetPublicKeyToken();
		if (token != null)
		{
			if (token.Length == 0)
			{
				token = null;
			}
		}
		return token;
	}

	/// <summary>
	/// Each flag byte governs the next eight items, bit 0 first: a clear bit copies one literal
	/// byte, and a set bit reads two bytes giving length (first &gt;&gt; 2) + 3 and distance from
	/// the low 10 bits, so 0x0C, 0x05 copies 6 bytes from 5 back.
	/// </summary>
	private static void Decompress(byte[] input, int position, byte[] output)
	{
		int written = 0;
		int mask = 128;
		int flagByte = 0;
		int total = output.Length;
		while (written < total)
		{
			// mask starts at 128 so that the first shift reaches 256 and loads the first flag
			// byte.
			if ((mask = mask << 1) == 256)
			{
				mask = 1;
				flagByte = input[position++];
			}
			if ((flagByte & mask) != 0)
			{
				int count = (input[position] >> 2) + 3;
				int distance = (input[position] << 8 | input[position + 1]) & 1023;
				position += 2;
				int source = written - distance;
				// A distance reaching before the start of the output stops decoding and leaves the
				// rest of the output zero.
				if (source < 0)
				{
					return;
				}
				// Copying byte by byte lets overlapping runs repeat recent output, and the copy
				// also stops at the end of the output.
				while ((count = count - 1) >= 0 && written < total)
				{
					output[written++] = output[source++];
				}
			}
			else
			{
				output[written++] = input[position++];
			}
		}
	}

	/// <summary>
	/// Reads little-endian integers and byte blocks from the resource stream through a four-byte
	/// scratch buffer.
	/// </summary>
	private sealed class BinaryResourceReader
	{
		private System.IO.Stream stream;

		private byte[] buffer;

		public BinaryResourceReader(System.IO.Stream stream)
		{
			this.stream = stream;
			this.buffer = new byte[4];
		}

		public System.IO.Stream GetStream()
		{
			return this.stream;
		}

		public short ReadInt16()
		{
			this.Fill(2);
			// Little-endian: bytes 0x34, 0x12 give 0x1234.
			return (short)(this.buffer[0] | this.buffer[1] << 8);
		}

		public int ReadInt32()
		{
			this.Fill(4);
			return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
		}

		private static void ThrowEndOfStream()
		{
			throw new System.IO.EndOfStreamException();
		}

		/// <summary>
		/// Loops over partial reads until count bytes are buffered and throws EndOfStreamException
		/// if the stream ends first.
		/// </summary>
		private void Fill(int count)
		{
			int offset = 0;
			int read = 0;
			if (count == 1)
			{
				read = this.stream.ReadByte();
				if (read == -1)
				{
					ResourceStrings.BinaryResourceReader.ThrowEndOfStream();
				}
				this.buffer[0] = (byte)read;
				return;
			}
			do
			{
				read = this.stream.Read(this.buffer, offset, count - offset);
				if (read == 0)
				{
					ResourceStrings.BinaryResourceReader.ThrowEndOfStream();
				}
				offset += read;
			}
			while (offset < count);
		}

		public void Release()
		{
			System.IO.Stream current = this.stream;
			this.stream = null;
			if (current != null)
			{
				current.Close();
			}
			this.buffer = null;
		}

		/// <summary>
		/// A negative count throws; a stream that ends early is not an error here, and the returned
		/// array is trimmed to the bytes actually read.
		/// </summary>
		public byte[] ReadBytes(int count)
		{
			if (count < 0)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			byte[] result = new byte[count];
			int total = 0;
			do
			{
				int read = this.stream.Read(result, total, count);
				if (read == 0)
				{
					break;
				}
				total += read;
				count -= read;
			}
			while (count > 0);
			if (total != result.Length)
			{
				byte[] trimmed = new byte[total];
				System.Buffer.BlockCopy(result, 0, trimmed, 0, total);
				result = trimmed;
			}
			return result;
		}
	}
}
