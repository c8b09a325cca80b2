using UnityEngine;
using System.Collections.Generic;

// abstract to allow creation of AND, OR, and NOT ArConditions
public abstract class ArLogicCondition : ArCondition {
		
	/// each model's logic will be different	
	public abstract bool Test();
	
	// list of conditions to logically operate on, produces a result with Test()
	public List<ArCondition> children = new List<ArCondition>();
	
	/// <summary>
	/// Children keep the argument order, which is the order AND and OR test them in; no arguments
	/// leaves the list empty.
	/// </summary>
	public ArLogicCondition(params ArCondition[] conditions) {
		foreach( ArCondition c in conditions ) {
			children.Add(c);
		}
	}

}
