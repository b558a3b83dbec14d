/*
 * Logic yields Run directly, with no slot selection step.
 */
using System.Collections;

public abstract class ISingleUseBooster : IBooster {
    public override IEnumerator Logic() {
        yield return Run();
    }
}
