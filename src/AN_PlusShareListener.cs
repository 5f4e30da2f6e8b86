/*
 * Turns a text "true"/"false" share outcome into a Result and hands it to the one callback last
 * attached.
 */
using UnityEngine;
using SA.Common.Models;

public class AN_PlusShareListener : MonoBehaviour {

    public delegate void PlusShareCallback(SA.Common.Models.Result result);

    /// <summary>
    /// Empty default lets a result arrive before any callback is attached.
    /// </summary>
    PlusShareCallback builderCallback = delegate (SA.Common.Models.Result obj) { };


    public void AttachBuilderCallback(PlusShareCallback callback) {
        builderCallback = callback;
    }

    private void OnPlusShareCallback (string res) {

        // Text other than true or false, in any case, throws here.
        bool isSucceeded = System.Boolean.Parse(res);

        SA.Common.Models.Result result;
        if (isSucceeded) {
            result = new SA.Common.Models.Result();
        } else {
            result = new SA.Common.Models.Result(new Error());
        }

        builderCallback(result);

    }

}
