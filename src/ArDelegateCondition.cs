using UnityEngine;
using System;

// provides a lambda for a test function
// Ex: new ArDelegateCondition(() => myObj.myBool)
public class ArDelegateCondition : ArCondition {
	
	private Func<bool> _delegateTest;
	
	/// creates this based on a lambda
	public ArDelegateCondition(Func<bool> delegateTest) {
		_delegateTest = delegateTest;		
	}
	
	/// tests by invoking the delegate
	public bool Test() {
		// Every Test call runs the lambda again, so the result always reflects the current state.
		return _delegateTest.Invoke();
	}
}
