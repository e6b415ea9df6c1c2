/*
 * Halves the given paddle's width and depth while active, keeping its height, and restores the
 * saved scale on deactivation; OnActivate must run first.
 */
using UnityEngine;

public class SmallPaddlePU : PaddlePowerUp {

    Vector3 curScale;
    Transform curObject;

	public override void OnActivate(float _duration, Transform objTransform, Hand_Vive hand)
    {
        curObject = objTransform;
        curScale = objTransform.localScale;
        objTransform.localScale = new Vector3(curScale.x/2, curScale.y, curScale.z/2);
        base.OnActivate(_duration, null, Hand_Vive.LEFT);
    }

    public override void OnDeactivate()
    {
        curObject.localScale = curScale;
        base.OnDeactivate();
    }
}
