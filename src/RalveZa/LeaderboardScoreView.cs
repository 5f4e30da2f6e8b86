/*
 * Fills one leaderboard row from a score: name, score and rank text, a tint that marks the local
 * player's own row, and a yellow highlight for ranks 1 to 3. A profile photo is requested from the
 * friends service when the score carries a photo URL, and it arrives through
 * OnProfileTextureUpdated. Both textures are dropped whenever the row is disabled.
 */
using UnityEngine;

namespace RalveZa
{
    public class LeaderboardScoreView : MonoBehaviour
    {
        public LocalizedLabel userIdLabel;
        public LocalizedLabel scoreLabel;

        public UITexture photoTexture;
        public UITexture allianceLogo;
        public LocalizedLabel rankLabel;
        public UISprite portraitFrame;

        public int rank;

        public Color otherColor = new Color(0.109803922F, 0.109803922F, 0.392156863F);
        public Color yourColor = new Color(0.305882353F, 0.305882353F, 0.9254902F);
        public Color topPerformerColor = Color.yellow;

        public UISprite tintSprite;
        private UISprite backgroundSprite;

        [Inject]
        public IFriendsService friendsService { get; set; }
        
        [Inject]
        public IUserModel userModel { get; set; }


        public void Init(ScoreVO scoreVO, int rank)
        {
            this.rank = rank;

            userIdLabel.label.text = scoreVO.name;
            scoreLabel.label.text = scoreVO.score.ToString();

            // The row's own sprite is looked up once and cached, and isVisible reads it, so
            // isVisible depends on Init having run at least once.
            if (backgroundSprite == null)
            {
                backgroundSprite = GetComponent<UISprite>();
            }

            // The tint is first reset to the other-player color, so a reused row does not keep the
            // local-player tint.
            tintSprite.color = otherColor;

            if (scoreVO.turbo_user_id == userModel.id)
            {
                tintSprite.color = yourColor;
            }

            if(!string.IsNullOrEmpty(scoreVO.photo_url)) {
                friendsService.UpdateProfilePicture(OnProfileTextureUpdated, scoreVO.photo_url, scoreVO.turbo_user_id);
            }

            rankLabel.label.text = rank.ToString();

            // Ranks 1, 2 and 3 get the top-performer color on the rank, frame, name and score.
            if (rank <= 3) {
                ColorTextAndFrame();
            }
        }

        private void ColorTextAndFrame() {
            rankLabel.label.color = topPerformerColor;
            portraitFrame.color = topPerformerColor;
            userIdLabel.label.color = topPerformerColor;
            scoreLabel.label.color = topPerformerColor;
        }

        public void OnProfileTextureUpdated(Texture2D texture)
        {
            // A null texture leaves the current photo in place.
            if (texture != null)
            {
                photoTexture.mainTexture = texture;
            }
        }

        public bool isVisible()
        {
            return backgroundSprite.isVisible;
        }

        /// <summary>
        /// Both textures are cleared on disable, so a row does not hold a player's images until its
        /// next Init.
        /// </summary>
        void OnDisable() {
            allianceLogo.mainTexture = null;
            photoTexture.mainTexture = null;
        }
    }
}
