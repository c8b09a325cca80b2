using UnityEngine;

// an ArCondition for logical 'AND'
public class AndCondition : ArLogicCondition {
	
	public AndCondition(params ArCondition[] conditions) : base(conditions) {}
	
	
	/// logically AND's the results of each child
	public override bool Test() {
		// Stops at the first false child, so later children are not tested; an empty list gives
		// true.
		foreach ( ArCondition condition in children ) {
			if ( !condition.Test() ) {
				return false;
			}
		}
		return true;
	}
}
