using System.Collections;
using UnityEngine;
[System.Serializable]
public class NeverProfileMethod : System.Attribute {
}
[System.Serializable]
public class TestUnityScript : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Set true by the constructor and cleared by Start after five seconds, which ends the
    /// TestCoroutine loop.
    /// </summary>
    private bool waitingForTest;
    private UnityEngine.Vector3[] positions;
    public TestUnityScript() { this.waitingForTest = true; }
    public virtual void Awake() {
        this.positions = new UnityEngine.Vector3[100];
        // Gives each of the 100 slots the zero vector.
        for (int index = 0; index < this.positions.Length; index++) {
            this.positions[index] = UnityEngine.Vector3.zero;
        }
    }
    public virtual System.Collections.IEnumerator Start() {
        // StartCoroutine_Auto starts TestCoroutine without waiting for it, so Start goes straight
        // on to its own five-second wait.
        this.StartCoroutine_Auto(this.TestCoroutine());
        yield return new UnityEngine.WaitForSeconds(5);
        this.waitingForTest = false;
    }
    public virtual System.Collections.IEnumerator TestCoroutine() {
        while (this.waitingForTest) {
            // Each pass waits for the nested one-second coroutine and then one more second. The
            // flag is read only between passes, so a pass already running finishes after Start
            // clears it.
            yield return this.StartCoroutine(this.TestingOneTwoThree());
            yield return new UnityEngine.WaitForSeconds(1);
        }
    }
    public virtual System.Collections.IEnumerator TestingOneTwoThree() {
        yield return new UnityEngine.WaitForSeconds(1);
    }
    public virtual void Update() {
        float value = 2.3F;
        value *= 222;
        this.BlankMethodsAreNeverProfiled();
    }
    public virtual void BlankMethodsAreNeverProfiled() {
    }
    public virtual void Main() {
    }
}
[System.Serializable]
public class USTest : UnityEngine.MonoBehaviour {
    private bool waitingForTest;
    public USTest() { this.waitingForTest = true; }
    public virtual System.Collections.IEnumerator Start() {
        this.StartCoroutine_Auto(this.TestCoroutine());
        yield return new UnityEngine.WaitForSeconds(5);
        this.waitingForTest = false;
    }
    public virtual System.Collections.IEnumerator TestCoroutine() {
        while (this.waitingForTest) {
            // Each pass takes HelloWorld's one-second wait, so the loop stops at the first check
            // after the flag falls.
            yield return this.StartCoroutine(this.HelloWorld());
        }
        yield break;
    }
    [NeverProfileMethod()]
    public virtual System.Collections.IEnumerator HelloWorld() {
        // The Benchy calls close in reverse order, so the named section is nested inside the
        // unnamed one.
        Benchy.Begin(string.Empty);
        Benchy.Begin("HelloWord");
        Benchy.End("HelloWord");
        Benchy.End(string.Empty);
        yield return new UnityEngine.WaitForSeconds(1);
    }
    public virtual void Update() {
        this.DoSomeWork();
    }
    public virtual void DoSomeWork() {
        Benchy.Begin(string.Empty);
        Benchy.Begin("Rotation test");
        // Turns five degrees per second about the Y axis, scaled by frame time. At 60 frames per
        // second that is about 0.083 degrees per frame.
        this.transform.Rotate(0, 5 * UnityEngine.Time.deltaTime, 0);
        Benchy.End("Rotation test");
        Benchy.End(string.Empty);
        // Moves two units every frame, with no frame-time scaling, and runs outside the Benchy
        // section.
        this.transform.Translate(0, 0, 2);
    }
    public virtual void Main() {
    }
}
[System.Serializable]
public class TimedObjectDestructor : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Delay in seconds before destruction.
    /// </summary>
    public float timeOut;
    public bool detachChildren;
    public TimedObjectDestructor() { this.timeOut = 1; }
    public virtual void Awake() {
        // Invoke finds the method by its name string, so the string must match DestroyNow exactly.
        this.Invoke("DestroyNow", this.timeOut);
    }
    public virtual void DestroyNow() {
        if (this.detachChildren) {
            // Detaching first keeps the children in the scene when this object is destroyed.
            this.transform.DetachChildren();
        }
        UnityEngine.Object.DestroyObject(this.gameObject);
    }
    public virtual void Main() {
    }
}
