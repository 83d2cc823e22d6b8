/*
 * Holds the game's state and raises its events. StartGame fires OnGameAwake and then OnGameStart,
 * and only afterwards sets State to Game, so the listeners still see the previous state.
 * RestartGame ends and then starts the game, waiting first in a coroutine when delay is above 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class GameManager : Singleton<GameManager>
{
    public UnityEvent OnGameAwake = new UnityEvent();
    public UnityEvent OnGameStart = new UnityEvent();
    public UnityEvent OnGameEnd = new UnityEvent();

    public GameState State = GameState.BeforeStart;

    public void StartGame()
    {
        OnGameAwake.Invoke();
        OnGameStart.Invoke();
        State = GameState.Game;
    }

    // Pausing changes the state only; time goes on.
    public void PauseGame()
    {
        State = GameState.Pause;
    }

    public void ResumeGame()
    {
        State = GameState.Game;
    }

    public void EndGame()
    {
        State = GameState.End;
        OnGameEnd.Invoke();
    }

    public void RestartGame(float delay)
    {
        if (delay > 0)
        {
            StartCoroutine(RestartAfter(delay));
            return;
        }

        EndGame();
        StartGame();
    }

    private IEnumerator RestartAfter(float delay)
    {
        yield return new WaitForSeconds(delay);
        RestartGame(0);
    }
}
