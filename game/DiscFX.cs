// Description: Advanced PowerUp disc FX.

using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Disc))]
public class DiscFX : MonoBehaviour {
  public GameObject superShotPrefab;
  public GameObject accelShotPrefab;
  public GameObject homingShotPrefab;
  public GameObject testPrefab;
  
  /// <summary>
  /// This is the single effect currently on the disc. Attach replaces it and Detach destroys it.
  /// </summary>
  private GameObject instance;
  
  public void OnDiscFlying(Disc disc) {
    // In the editor, testPrefab overrides the power-up choice.
    if (Application.isEditor && testPrefab) {
      Attach(disc,testPrefab);
      return;
    }
    // Any power-up other than the three listed removes the current effect.
    var type = disc.Owner.InUsePowerUp;
    if(type == PowerUp.Type.SuperShot)
      Attach(disc,superShotPrefab);
    else if(type == PowerUp.Type.AccelShot)
      Attach(disc,accelShotPrefab);
    else if(type == PowerUp.Type.HomingDisc)
      Attach(disc,homingShotPrefab);
    else
      Detach();
  }
  public void OnDiscHit(Disc disc) {
    Detach();
  }
  public void OnDiscGrab(Disc disc) {
    Detach();
  }
  
  private void Attach(Disc disc, GameObject prefab) {
    // Detaching first ensures that at most one effect exists at a time.
    Detach();
    var trans = disc.transform;
    instance = (GameObject)Instantiate(prefab, trans.position, trans.rotation);
    // Parenting makes the effect follow the disc.
    instance.transform.parent = trans;
  }
  
  private void Detach() {
    if (instance) {
      Destroy(instance);
      instance = null;
    }
  }
}
