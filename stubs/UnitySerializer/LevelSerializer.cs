// Stand-in for the UnitySerializer plug-in's level-saving side (LevelSerializer, UniqueIdentifier, DelegateSupport, Radical, MonoBehaviourEx, SerializeThis): plain C#, only what the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LevelSerializer {
	// True only while a saved level is being restored; no level is ever restored here.
	public static bool IsDeserializing { get; internal set; }
}

public class UniqueIdentifier : MonoBehaviour {
	public bool IsDeserializing {
		get { return LevelSerializer.IsDeserializing; }
	}
}

public static class DelegateSupport {
	static readonly List<KeyValuePair<Type, Type>> functionTypes = new List<KeyValuePair<Type, Type>>();

	public static void RegisterFunctionType<TType, TReturns>() {
		var pair = new KeyValuePair<Type, Type>(typeof(TType), typeof(TReturns));
		if (!functionTypes.Contains(pair)) functionTypes.Add(pair);
	}
}

public static class Radical {
	// Parents child under parent keeping its local position, rotation and scale.
	public static void SetParent(Transform child, Transform parent) {
		Vector3 position = child.localPosition;
		Quaternion rotation = child.localRotation;
		Vector3 scale = child.localScale;
		child.parent = parent;
		child.localPosition = position;
		child.localRotation = rotation;
		child.localScale = scale;
	}
}

public class MonoBehaviourEx : MonoBehaviour {
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SerializeThis : Attribute {
}
