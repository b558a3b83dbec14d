/*
 * Draws a five-star rating row and a cat whose mood follows the chosen count. CreateStars starts
 * with all five stars; clicking the star at index i sets lastSelected to i+1 and rebuilds both the
 * stars and the cat. Awake hooks the return and apply buttons, and apply passes lastSelected to
 * the state's callback.
 */
using Common.Extensions;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.MVC.Popup;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityUtilities;

namespace States
{
    public class RateUsStateConnector : UIConnector
    {
        public delegate void OnApplyButtonClicked(int starNo);

        public delegate void OnClick();

        private const int STARS_COUNT = 5;

        public Button returnButton;
        public Button applyButton;
        public MultipleText title;
        public MultipleText send;
        
        public OnApplyButtonClicked onApplyButtonClicked;
        public OnClick onReturnButtonClicked;
        
        
        [Header("Stars")]
        public Transform stars;

        public GameObject happyStar;
        public GameObject sadStar;
        public GameObject emptyStar;
        
        [Header("Cat")]
        public Transform cat;
        
        public GameObject happyCat;
        public GameObject neutralCat;
        public GameObject sadCat;
        private GameObject spawnedCat;

        /// <summary>
        /// Defaults to the full count, so applying without clicking a star reports five.
        /// </summary>
        private int lastSelected = STARS_COUNT;
        /// <summary>
        /// Below this count the stars and cat are sad; at exactly this count the stars are happy
        /// and the cat neutral; above it both are happy.
        /// </summary>
        private int neutralCatThreshold = 4;

        private Button[] starsButtons = new Button[STARS_COUNT];

        private void Awake()
        {
            returnButton.onClick.AddListener(() =>
            {
                // The delegates are read at click time rather than captured here, and a null one
                // is skipped.
                if (onReturnButtonClicked != null) onReturnButtonClicked();
            });
            applyButton.onClick.AddListener(() =>
            {
                if (onApplyButtonClicked != null) onApplyButtonClicked(lastSelected);
            });
        }

        public void CreateStars()
        {
            CreateStars(STARS_COUNT);
            CreateCat(STARS_COUNT);
        }

        private void CreateStars(int starsClicked)
        {
            // Existing stars are destroyed before the row is rebuilt, so repeated clicks replace
            // the row instead of adding to it.
            foreach (var star in starsButtons)
            {
                if (star != null)
                {
                    Destroy(star.gameObject);
                }
            }

            // One prefab is used for all filled stars: 3 gives three sad stars and two empty ones,
            // and 4 gives four happy stars and one empty one.
            GameObject liked = starsClicked < neutralCatThreshold ? sadStar : happyStar;

            starsButtons = new Button[STARS_COUNT];
            for (int i = 0; i < STARS_COUNT; i++)
            {
                // Copies the loop variable so each listener reports its own index.
                int index = i;
                GameObject spawnedStar = Instantiate(i < starsClicked ? liked : emptyStar, stars);
                starsButtons[i] = spawnedStar.GetComponent<Button>();
                starsButtons[i].AddClickListener(() => ChangeStarsCount(index));
            }
        }

        private void CreateCat(int starsClicked)
        {
            if (spawnedCat != null)
            {
                Destroy(spawnedCat);
            }

            GameObject catToSpawn = ChooseCatToSpawn(starsClicked);
            spawnedCat = Instantiate(catToSpawn, cat);
        }

        private GameObject ChooseCatToSpawn(int starsClicked)
        {
            GameObject catToSpawn;
            if (starsClicked < neutralCatThreshold)
            {
                catToSpawn = sadCat;
            }
            else if(starsClicked == neutralCatThreshold)
            {
                catToSpawn = neutralCat;
            }
            else
            {
                catToSpawn = happyCat;
            }
            return catToSpawn;
        }

        private void ChangeStarsCount(int i)
        {
            // The index is zero-based, so clicking the first star gives a count of 1.
            lastSelected = i + 1;
            CreateStars(lastSelected);
            CreateCat(lastSelected);
        }
    }
}
