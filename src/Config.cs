// サウンドの番号 (SoundManager の seList / bgmList の並び)
public class Config {
    public enum SE { Break, Change, MultiLock, Explode, Lock, Tick }
    public enum BGM { Title, Ending, Run, AnotherTitle, AnotherRun, Gal, Loop }
}
