INSERT INTO Fee (Name, Amount) VALUES (@Name, @Amount);
RETURN (SELECT count(*) FROM Fee)
