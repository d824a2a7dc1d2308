/*
 * Steps through an ordered list of tutorial views, with only one enabled and shown at a time.
 * After the last view, it locks the screen and loads levelToLoad. Awake sets the static Instance
 * and sets up the views.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialViewsController : MonoBehaviour
{
    [SerializeField]
    private List<TutorialView> tutorialViews;

    private TutorialView currentView;
    private int index;

    [SerializeField]
    private string levelToLoad;
    
    public static TutorialViewsController Instance { get; private set; }

    public int ViewsCount
    {
        get { return tutorialViews.Count; }
    }

    public int CurrentIndex
    {
        get { return index; }
    }

    public void MoveNext()
    {
        // With 4 views and index 3, 4 > 4 is false, so the next scene loads.
        if (tutorialViews.Count > index + 1)
        {
            currentView.Hide();
            currentView.enabled = false;
            currentView = tutorialViews[++index];
            currentView.enabled = true;
            currentView.Show();
        }
        else
        {
            NextScene();
        }
    }

    public void NextScene()
    {
        ScreenLocker.Lock(LocalizedData.GetString("Code.Common.Loading"));
        LevelLoader.LoadLevel(levelToLoad);
    }

    //--------------------------------MONO BEHAVIOUR METHODS-------------------------------------

    private void Awake()
    {
        Instance = this;
        Initialize();
    }

    private void Initialize()
    {
        // The list must hold at least one view; the first is shown, and the others get this
        // controller and are disabled and hidden.
        currentView = tutorialViews[0];

        foreach (TutorialView view in tutorialViews)
        {
            view.controller = this;
            if (view != currentView)
            {
                view.enabled = false;
                view.Hide();
            }
        }

        currentView.Show();
    }
}
