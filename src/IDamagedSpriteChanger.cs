/// <summary>
/// A part of an enemy whose look follows the enemy's damage state; EnemyObject finds every one in
/// its children and switches them together.
/// </summary>
public interface IDamagedSpriteChanger
{
    void SetDamagedImage();

    void SetOriginalImage();
}
