/*
 * Offers static cloud-save hooks that return immediately and change no state.
 */
using UnityEngine;

namespace Welmenia
{
	public static class iCloud
	{
		public static void Init() {}

        public static void TryRestore() {}

        public static void TimestampCloudSave() {}
	}
}
