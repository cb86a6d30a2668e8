/*
 * Sets up a dialog panel each time it is enabled, branching on the GameObject's name. The
 * level-complete panel greys all three stars and then whitens one per earned star. The how-to-play
 * panel returns its scroll view to the first page after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class DialogManager : MonoBehaviour
{
    public Image star1;
    public Image star2;
    public Image star3;
    public Animation stampAnim;
    public ScrollSnapRect scroll;
    void OnEnable()
    {
        if (this.name == "LevelComplete")
        {

            star1.color = Color.gray;
            star2.color= Color.gray;
            star3.color = Color.gray;

            // Stars of 3 or more light all three and enable the stamp animation; 2 lights two, 1
            // lights one, and 0 or below leaves all grey.
            if (GameManager.Instance.Stars > 2)
            {
                star1.color = Color.white;
                star2.color = Color.white;
                star3.color = Color.white;
                stampAnim.enabled=true;
            }
            else if (GameManager.Instance.Stars > 1)
            {
                star1.color = Color.white;
                star2.color = Color.white;
            }
            else if (GameManager.Instance.Stars > 0)
            {
                star1.color = Color.white;
            }

        }
        else if(this.name == "HowToPlay")
        {
            Invoke("setPage", 0.1f);
        }
    }
    void setPage()
    {
        scroll.SetPage(0);
    }
}
