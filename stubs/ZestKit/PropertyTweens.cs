// Stand-in for ZestKit's PropertyTweens and TransformExtensions (Prime31.ZestKit): tweens made from a member name or a Transform.
using System;
using System.Reflection;
using UnityEngine;

namespace Prime31.ZestKit
{
	public static class PropertyTweens
	{
		// Tweens a float property or field (public or not) of self, found by name.
		public static ITween<float> floatPropertyTo(object self, string propertyName, float to, float duration)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = self.GetType(); type != null; type = type.BaseType)
			{
				PropertyInfo p = type.GetProperty(propertyName, flags);
				if (p != null && p.PropertyType == typeof(float))
					return new ValueTween<float>(self, () => (float)p.GetValue(self), v => p.SetValue(self, v), Lerp, to, duration);
				FieldInfo f = type.GetField(propertyName, flags);
				if (f != null && f.FieldType == typeof(float))
					return new ValueTween<float>(self, () => (float)f.GetValue(self), v => f.SetValue(self, v), Lerp, to, duration);
			}
			throw new ArgumentException("no float property or field '" + propertyName + "' on " + self.GetType().Name);
		}

		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
	}

	public static class TransformExtensions
	{
		public static ITween<Vector3> ZKpositionTo(this Transform self, Vector3 to, float duration)
		{
			return new ValueTween<Vector3>(self, () => self.position, v => self.position = v, Lerp, to, duration);
		}

		public static ITween<Vector3> ZKlocalPositionTo(this Transform self, Vector3 to, float duration)
		{
			return new ValueTween<Vector3>(self, () => self.localPosition, v => self.localPosition = v, Lerp, to, duration);
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
	}
}
