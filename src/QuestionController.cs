/*
 * Puts a question's text on the TextMesh, positions it, then runs automatic line breaking and the
 * typewriter effect. A centered question is measured, anchored middle-left and placed so its width
 * is centered on x 350 at y 150. Any other question is anchored top-left at (30, 230). Clear stops
 * the typing and empties the text.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
[RequireComponent(typeof(EasyTextMeshAutoBreaker))]
public class QuestionController : MonoBehaviour {

    public void Show(Question question)
    {
        GetComponent<TextMesh>().text = question.question;
        if (question.IsCenter())
        {
            //全角空白をアンカーにするのが難しい.

            //コライダーにアンカーを合わせて一旦真ん中に置く
            var lossyChange = transform.InverseTransformPoint(new Vector3(1, 0, 0)) - transform.InverseTransformPoint(new Vector3(0, 0, 0));
            float conversionRateX = lossyChange.x;


            // Measured before AutoBreak runs, so this is the width of the text without breaks. For
            // example, a local width of 200 gives x = 350 - 100 = 250, and the text spans 250 to
            // 450.
            float width = GetComponent<Renderer>().bounds.size.x*conversionRateX;
            //左中央基準に変更
            GetComponent<TextMesh>().anchor = TextAnchor.MiddleLeft;

            //真ん中から半分ずらすことで左端を問題の左端に
            GetComponent<TextMesh>().transform.SetLocalPositionX(350 - width / 2);
            GetComponent<TextMesh>().transform.SetLocalPositionY(150);
        }
        else
        {
            GetComponent<TextMesh>().anchor = TextAnchor.UpperLeft;

            GetComponent<TextMesh>().transform.SetLocalPositionX(30);
            GetComponent<TextMesh>().transform.SetLocalPositionY(230);

        }
        // Line breaking runs after positioning and before typing starts, so the typewriter reveals
        // the text with its breaks in place.
        GetComponent<EasyTextMeshAutoBreaker>().AutoBreak(null);
        GetComponent<EasyTextMeshTypeWritter>().StartType();
    }

    public void Clear()
    {
        GetComponent<EasyTextMeshTypeWritter>().StopType();
        GetComponent<TextMesh>().text = string.Empty;
    }
    
}
