SELECT datetime(@At, '+1 day') AS [@Next]
