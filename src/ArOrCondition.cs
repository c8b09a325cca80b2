using UnityEngine;

// an ArCondition for logical 'OR'
public class ArOrCondition : ArLogicCondition {
	
	public ArOrCondition(params ArCondition[] conditions) : base(conditions) {}

	/// logically OR's the results of each child
	public override bool Test() {
		// Stops at the first true child, so later children are not tested; an empty list gives
		// false.
		foreach ( ArCondition condition in children ) {
			if ( condition.Test() ) {
				return true;
			}
		}
		return false;
	}
}
