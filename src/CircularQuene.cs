/*
 * Holds at most MaxCount items: whenever an Add pushes the list past that limit, the oldest item
 * at the front is dropped. Pop takes the newest item from the end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Circular quene.
/// 기본 리스트를 상속받아 max값을 넘으면 자동 지우기 기능을 구현한다.
/// </summary>
public class CircularQuene<T> : List<T>
{
	int count = 0;
	/// <summary>
	/// Initializes a new instance of the <see cref="CircularQuene"/> class.
	/// </summary>
	/// <param name='maxCount'>
	/// Max count.
	/// </param>
	public CircularQuene(int maxCount)
	{
		count = maxCount;
	}

	/// <summary>
	/// Add the specified variable.
	/// variable 입력
	/// </summary>
	/// <param name='variable'>
	/// Variable.
	/// </param>
	public void Add (T variable)
	{
        base.Add(variable);
		// This Add hides List.Add rather than overriding it, so adding through a List<T> reference
		// skips the trim; with a max of 3, adding 1, 2, 3, 4 leaves 2, 3, 4.
		if(Count > count) {
			RemoveAt(0);
		}
	}
	/// <summary>
	/// Gets or sets the max count.
	/// 최대 count 계산
	/// </summary>
	/// <value>
	/// The max count.
	/// </value>
	public int MaxCount {
		get {
			return count;
		}
		set {
			// Lowering the limit does not trim the list right away; each later Add removes only
			// one item.
			count = value;
		}
	}

    public T Pop()
    {
        // Needs at least one item.
        T temp = this[this.Count - 1];
        this.RemoveAt(this.Count - 1);
        return temp;
    }
}
