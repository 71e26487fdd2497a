// Description: Pan the camera left or right following the Gladiator.

using UnityEngine;

[System.Serializable]
public class GladiatorCamera : MonoBehaviour {
  public Transform cameraRoot;
  public float weight = 1f;
  
  Transform root;
  Vector3 baseOffset;
  Vector3 basePosition;
  Vector3 targetPosition;
  
  public void Start() {
    root = transform;
    // The offset is captured once at Start. Only its x component is used later.
    baseOffset = cameraRoot.position - root.position;
    basePosition = targetPosition = cameraRoot.position;
  }
  
  public void Update() {
    // Only x follows the gladiator, while y and z keep their starting values.
    targetPosition.x = root.position.x + baseOffset.x;
    
    // A weight of 1 follows fully and 0 stays at the start position. A weight of 0.5 gives half
    // the pan.
    cameraRoot.position = Vector3.Lerp(basePosition,targetPosition,weight);
  }
}
