/*
 * Negates one wrapped condition; Test returns the inverse of children[0].
 */
using UnityEngine;

public class NotCondition : ArLogicCondition {
	
	public NotCondition(ArCondition condition) : base() {
		children.Add(condition);
	}
	
	public override bool Test() {
		return !children[0].Test();
	}
}
