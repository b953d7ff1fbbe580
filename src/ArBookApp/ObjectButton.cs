/*
 * Button that switches the shown model to its ObjectID, ignoring clicks on the object already
 * shown. It unloads before loading so the new model and its audio are not torn down.
 */
using UnityEngine;

namespace ArBookApp
{
    public class ObjectButton : MonoBehaviour
    {
        public int ObjectID;

        public void SetupId(int id)
        {
            ObjectID = id;
        }

        public void OnButtonClick()
        {
            if (ObjectID != AppManager.Instance._BookManager.ModelParent._CurrentObject.ObjectId)
            {
                AppManager.Instance._BookManager.UnloadCurrentModel();
                AppManager.Instance._BookManager.Load3dModel(ObjectID);
            }
        }
    }
}
